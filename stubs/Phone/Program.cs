// The phone stand-in's console: one command a line from the keyboard or a piped file, the page drawn after each.
// What the app itself writes to the console goes, as on a phone, to a log (logcat.txt in the data folder).
using Stubs.Phone;

var screen = Console.Out;
using var phone = new Phone();
Console.SetOut(new StreamWriter(Path.Combine(phone.DataFolder, "logcat.txt"), true) { AutoFlush = true });
screen.Write(phone.Start());
while (!phone.Quit)
{
    if (!Console.IsInputRedirected)
        screen.Write("> ");
    var line = Console.ReadLine();
    if (line == null)
        break;
    if (Console.IsInputRedirected)
        screen.WriteLine("> " + line);
    screen.Write(phone.Execute(line));
}

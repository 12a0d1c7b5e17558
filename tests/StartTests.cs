using Xunit;

namespace Tests;

public class StartTests : AppTest
{
    [Fact]
    public void SignInWithPasswordOpensHome()
    {
        var home = SignIn("mario.rossi", "Rossi2026!");

        Assert.Contains("Rossi", home);
        Assert.DoesNotContain("== Accesso ==", home);
    }
}

/*
 * Holds the files a user picks for upload and the commands that add and remove them.
 * AddFileCmdAsync opens the picker only while fewer than MaxFileNumber files are listed, then
 * reads the picked file whole into memory and appends it with a new Id. RemoveFileCmd takes an
 * attachment out of the same collection. UploadFileList copies its bindable MaxFileNumber into
 * this view model whenever that property changes.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Serilog;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Controls
{
    /// <summary>
    /// The files picked for upload. AttachmentList is never replaced, because the page's view model
    /// keeps a reference to it.
    /// </summary>
    public class UploadFileListViewModel : ViewModel
    {
        public ObservableCollection<AttachmentModel> AttachmentList { get; } = new ObservableCollection<AttachmentModel>();

        public int MaxFileNumber { get; set; } = 1;

        public ICommand AddFileCmdAsync => new Command(async () =>
        {
            // The check runs before the picker opens: with the default MaxFileNumber of 1, the
            // picker does not open once one file is listed.
            if (AttachmentList.Count >= MaxFileNumber)
            {
                await Application.Current.MainPage.DisplayAlert(string.Empty, $"È possibile allegare al massimo {MaxFileNumber} file", "OK");
                return;
            }
            try
            {
                var file = await FilePicker.PickAsync();
                // A cancelled pick adds nothing.
                if (file == null)
                    return;
                using (var stream = await file.OpenReadAsync())
                using (var content = new MemoryStream())
                {
                    await stream.CopyToAsync(content);
                    AttachmentList.Add(new AttachmentModel { Id = Guid.NewGuid(), FileName = file.FileName, FileContent = content.ToArray() });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Errore durante la selezione dell'allegato");
                // A pick or read error adds nothing and is shown with the exception's own message.
                await Application.Current.MainPage.DisplayAlert(string.Empty, ex.Message, "OK");
            }
        });

        /// <summary>
        /// An attachment that is not in the list leaves it unchanged.
        /// </summary>
        public ICommand RemoveFileCmd => new Command<AttachmentModel>(attachment => AttachmentList.Remove(attachment));
    }
}

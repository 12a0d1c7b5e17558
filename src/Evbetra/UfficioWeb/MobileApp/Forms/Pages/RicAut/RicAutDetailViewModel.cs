/*
 * Shows one authorization request in detail and lets the user delete it or ask for its revocation.
 * The constructor turns the incoming DTO into a display model through MapRicAuth, which works out
 * ahead of time the texts, colors, font styles, visibility flags and allowed actions from the
 * approval flag, approval level and dates. The revoke command calls the service, reloads the
 * user's requests and maps the matching entry again, so the page shows the new state. The delete
 * command calls the service and closes the modal page. Both commands ask for confirmation first,
 * set IsLoadingData around the service calls, and log failures and show them as a toast.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model.RicAuth;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using System;
using System.Drawing;
using System.Linq;
using UfficioWebMobile.Shared;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.RicAut
{
    public class RicAutDetailViewModel : ViewModel
    {
        RicAutService _ricAuthService;
        RicAuthDetailModel _currentRicAuth;
        /// <summary>
        /// Compared against the upper-cased IDPresCau in MapRicAuth; a request with this cause code
        /// never gets CanEmployeeRequestRevocation.
        /// </summary>
        string VarRepPresCau { get => "VARREP"; }

        public RicAutDetailViewModel(PresRicAuthDto ricAuth)
        {
            // The service is resolved before the mapping call, although MapRicAuth itself does not
            // use it.
            _ricAuthService = Resolver.Resolve<RicAutService>();
            CurrentRicAuth = MapRicAuth(ricAuth);
            Title = Resources.LangRes.Details + " " + Resources.LangRes.Request;
        }

        public RicAuthDetailModel CurrentRicAuth
        {
            get => _currentRicAuth;
            set => SetProperty(ref _currentRicAuth, value);
        }

        public string RequestOfRevokeBtnTxt { get => Resources.LangRes.Request + " " + Resources.LangRes.Of.ToLower() + " " + Resources.LangRes.Revocation; }

        /// <summary>
        /// The getter builds a new Command each time it is read.
        /// </summary>
        public Command RequestRevokeCmdAsync => new Command(async () =>
        {
            if (await Application.Current.MainPage.DisplayAlert(Resources.LangRes.Attention, Resources.LangRes.DoYouConfirmToRequestTheRevocationOfThisItem, Resources.LangRes.Confirm, Resources.LangRes.Cancel))
            {
                try
                {
                    IsLoadingData = true;
                    await _ricAuthService.RequestRevocation(CurrentRicAuth.IDAuth);
                    var result = await _ricAuthService.GetDipRicAuth(User.IdDipWeb, true);
                    // First throws when the reloaded list no longer holds this IDAuth; the catch
                    // below turns that into a logged error and a toast.
                    CurrentRicAuth = MapRicAuth(result.First(x => x.IDAuth == CurrentRicAuth.IDAuth));
                    IsLoadingData = false;
                    await Application.Current.MainPage.DisplayToastAsync(Resources.LangRes.OperationDoneSuccessfully);
                }
                catch (Exception ex)
                {
                    // Reset here too, so a failed call does not leave the page in its loading
                    // state.
                    IsLoadingData = false;
                    Serilog.Log.Error(ex.Message);
                    await Application.Current.MainPage.DisplayToastAsync(ex.Message);
                }
            }
        });

        public Command DeleteCmdAsync => new Command(async () =>
        {
            if (await Application.Current.MainPage.DisplayAlert(Resources.LangRes.Attention, Resources.LangRes.DoYouConfirmToDeleteThisItem, Resources.LangRes.Confirm, Resources.LangRes.Cancel))
            {
                try
                {
                    IsLoadingData = true;
                    await _ricAuthService.UndoRicAut(CurrentRicAuth.IDAuth);
                    IsLoadingData = false;
                    // The page is removed from the modal stack before the toast, because the
                    // deleted request no longer has anything to show.
                    await Navigation.PopModalAsync();
                    await Application.Current.MainPage.DisplayToastAsync(Resources.LangRes.OperationDoneSuccessfully);
                }
                catch (Exception ex)
                {
                    IsLoadingData = false;
                    Serilog.Log.Error(ex.Message);
                    await Application.Current.MainPage.DisplayToastAsync(ex.Message);
                }
            }
        });

        private RicAuthDetailModel MapRicAuth(PresRicAuthDto ricAuth)
        {
            var result = new RicAuthDetailModel
            {
                IDAuth = ricAuth.IDAuth,
                PresCauDescriz = ricAuth.PresCauDescriz,
                Periodo = ricAuth.Periodo,
                Note = ricAuth.Note,
                FlagApprovata = ricAuth.FlagApprovata
            };

            result.IsNoteVisible = !string.IsNullOrWhiteSpace(result.Note);
            // FlagApprovata is read as 0 = awaiting, -1 = rejected, -2 = revoked and above 0 =
            // approved, matching the StatoDescription branches below.
            result.StatoTextColor = result.FlagApprovata == 0 ? System.Drawing.Color.Black : System.Drawing.Color.White;
            // For example, flag 1 without a revocation request gives Bold, flag 1 with one gives
            // Italic, flag 0 gives Italic, and -1 or -2 give None.
            result.StatoFontAttributes = result.FlagApprovata >= 0
                ? (result.FlagApprovata != 0 && !ricAuth.DataRichiestaRevoca.HasValue ? FontAttributes.Bold : FontAttributes.Italic)
                : FontAttributes.None;
            result.IsApprovazioneDescriptionVisible = result.FlagApprovata != 0 && result.FlagApprovata != -2;
            result.IsRevocaDescriptionVisible = result.FlagApprovata == -2;
            // A revoked request hides the pending-revocation line even when its request date is
            // still set.
            result.IsRichiestaRevocaDescriptionVisible = ricAuth.DataRichiestaRevoca.HasValue && result.FlagApprovata != -2;
            // Gives "Inserted on <date>", plus " by <name>" only when a requester name is present.
            result.RichiestaDescription = Resources.LangRes.Inserted_F + " " + Resources.LangRes.On.ToLower() + " " + ricAuth.DataRichiesta.Value.ToShortDateString()
                + (!string.IsNullOrWhiteSpace(ricAuth.RespRichiestaCognomeNome) ? " " + Resources.LangRes.By.ToLower() + " " + ricAuth.RespRichiestaCognomeNome : string.Empty);

            // Only requests that are not imported and have no external id get these two action
            // flags; for any other request this method leaves them unset.
            if (ricAuth.FlagImportata.GetValueOrDefault() == 0 && string.IsNullOrWhiteSpace(ricAuth.IDAuthExt))
            {
                // Approval level 99 makes a request deletable whatever its flag, e.g. flag 1 with
                // level 99 gives true.
                result.IsDeletable = result.FlagApprovata == 0 || ricAuth.LivelloApprovazione.GetValueOrDefault() == 99;
                // For example, flag 2 at level 1 with no revocation date and a cause other than
                // VARREP allows revocation; the same request at level 99 does not.
                result.CanEmployeeRequestRevocation = ricAuth.DataRichiestaRevoca == null
                    && result.FlagApprovata > 0
                    && ricAuth.LivelloApprovazione.GetValueOrDefault() != 99
                    && ricAuth.IDPresCau.ToUpper() != VarRepPresCau;
            }

            if (result.FlagApprovata == -2)
            {
                result.StatoDescription = Resources.LangRes.Revoked;
            }
            else if (result.FlagApprovata == -1)
            {
                result.StatoDescription = Resources.LangRes.Rejected;
            }
            else if (result.FlagApprovata > 0)
            {
                // An approved request that already has a revocation request shows that pending
                // state instead of Approved.
                result.StatoDescription = ricAuth.DataRichiestaRevoca != null ? Resources.LangRes.RevocationRequested : Resources.LangRes.Approved;
            }
            else
            {
                result.StatoDescription = Resources.LangRes.AwaitingApproval;
            }

            if (result.FlagApprovata == -1 || result.FlagApprovata > 0)
            {
                // Builds "Approved/Rejected on <date>", adding " by <name>" and " (<note>)" only
                // when each one is present.
                result.ApprovazioneDescription = (result.FlagApprovata > 0 ? Resources.LangRes.Approved : Resources.LangRes.Rejected) + " " + Resources.LangRes.On.ToLower() + " " + ricAuth.DataApprovazione.Value.ToShortDateString()
                + (!string.IsNullOrWhiteSpace(ricAuth.RespApprovazioneCognomeNome) ? " " + Resources.LangRes.By.ToLower() + " " + ricAuth.RespApprovazioneCognomeNome : string.Empty)
                + (!string.IsNullOrWhiteSpace(ricAuth.NoteApprovazione) ? " (" + ricAuth.NoteApprovazione + ")" : string.Empty);
            }

            if (result.FlagApprovata == -2)
            {
                // Uses the same pattern as the approval line, with the revocation date, person and
                // note.
                result.RevocaDescription = Resources.LangRes.Revoked + " " + Resources.LangRes.On.ToLower() + " " + ricAuth.DataRevoca.Value.ToShortDateString()
                + (!string.IsNullOrWhiteSpace(ricAuth.RespRevocaCognomeNome) ? " " + Resources.LangRes.By.ToLower() + " " + ricAuth.RespRevocaCognomeNome : string.Empty)
                + (!string.IsNullOrWhiteSpace(ricAuth.NoteRevoca) ? " (" + ricAuth.NoteRevoca + ")" : string.Empty);
            }

            if (ricAuth.DataRichiestaRevoca.HasValue)
            {
                result.RichiestaRevocaDescription = Resources.LangRes.RevocationRequested + " " + Resources.LangRes.On.ToLower() + " " + ricAuth.DataRichiestaRevoca.Value.ToShortDateString();
            }

            return result;
        }
    }
}

using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using PortalStandIn;
using Xunit;

namespace Tests;

public class DocumentsTests : AppTest
{
	/// <summary>
	/// Lower bound 0 fails a missing first text (IndexOf -1); a missing second text gives the range
	/// 0 to -1, which nothing fits, so that fails too.
	/// </summary>
	void InOrder(string first, string second) => Assert.InRange(Screen.IndexOf(first), 0, Screen.IndexOf(second));

	[Fact]
	public void NoticeIsShownReadAcknowledgedAndItsAttachmentOpened()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Avvisi");
		InOrder("Nuovo regolamento", "Chiusura aziendale");
		Assert.DoesNotContain("Assemblea del personale", Screen);
		Assert.DoesNotContain("Turni di reperibilità", Screen);

		// A notice needing acknowledgement opens with an alert; ok sets PresaVisioneConfermata on
		// the read record for IDAvviso 2.
		Assert.Contains("ALERT Presa visione obbligatoria", Tap("Nuovo regolamento"));
		Do("ok");
		var read = Store.First("noticeReads", r => r.Is("IDAvviso", 2) && r.Is("Username", "mario.rossi"));
		Assert.True(read.Bool("PresaVisioneConfermata"));

		Tap("Regolamento_sicurezza.pdf");
		// cancel declines the download prompt, so no FILE line; the second try with ok saves the
		// 602-byte attachment.
		Assert.DoesNotContain("FILE", Do("cancel"));
		Tap("Regolamento_sicurezza.pdf");
		Assert.Matches(@"FILE .*Regolamento_sicurezza\.pdf \(602 bytes\)", Do("ok"));
	}

	[Fact]
	public void NoticeWithoutAcknowledgementIsOnlyMarkedReadAndRefusingItClosesTheNotice()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Avvisi");
		// No alert for a notice without acknowledgement, yet a read record for it is still stored.
		Assert.DoesNotContain("ALERT", Tap("Chiusura aziendale"));
		Assert.Contains("24 dicembre", Screen);
		Assert.NotNull(Store.First("noticeReads", r => r.Is("IDAvviso", 1)));

		Do("back");
		Tap("Nuovo regolamento");
		// Backing out of the acknowledgement notice returns to the list and leaves
		// PresaVisioneConfermata false.
		Assert.Contains("== Avvisi ==", Do("back"));
		Assert.False(Store.First("noticeReads", r => r.Is("IDAvviso", 2)).Bool("PresaVisioneConfermata"));
	}

	[Fact]
	public async Task NoticesAndDocumentsStayUsableWhileThePortalIsDown()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Avvisi");
		// Stopping the portal app after the list loaded: pull then alerts, ok keeps the loaded
		// notices, and a document search shows no ERROR.
		await Portal.App.StopAsync();

		var pulled = Do("pull");
		var kept = Do("ok");
		Menu("Documenti");
		Type("(Cerca)", "regol");
		Assert.DoesNotContain("ERROR", Screen);
		Assert.Contains("ALERT ERR", pulled);
		Assert.Contains("Chiusura aziendale", kept);
	}

	[Fact]
	public void PayslipAndCuAreDownloadedAndShown()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Cedolini");
		// Newest month first; the Tredicesima entry is listed too.
		InOrder("novembre 2026", "ottobre 2026");
		Assert.Contains("Tredicesima 2025", Screen);

		Tap("novembre 2026");
		Assert.Contains("FILE", Do("ok"));
		Assert.Contains("novembre2026.pdf", Screen);
		// Downloading marks the payslip read on the server through DtRead.
		Assert.NotNull(Store.First("payslips", p => p.Is("Mese", 11) && p.Is("Anno", 2026)).Str("DtRead"));

		Tap("tab Certificazione Unica");
		Tap("CU  2025");
		Assert.Contains("CU2025.pdf", Do("ok"));

		// The page stays open across a logout: it must then list the next user's own payslips.
		Menu("Disconnetti");
		// ok confirms the logout before the next user signs in on the same app.
		Do("ok");
		Type("(Nome utente)", "laura.bianchi");
		Type("(Password)", "Bianchi2026!");
		Tap("button Accedi");
		Tap("tab Cedolini");
		Assert.Contains("novembre 2026", Screen);
		// The second user sees the November payslip but not October's, so the open page reloaded
		// for the new user.
		Assert.DoesNotContain("ottobre 2026", Screen);
	}

	[Fact]
	public void PayslipWithdrawnMeanwhileIsReportedInsteadOfEndingTheApp()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Cedolini");
		// Removing the November payslip after the list loaded makes the download fail; the app
		// alerts and stays on the list after ok.
		Store.Remove("payslips", p => p.Is("Mese", 11));
		Assert.Contains("ALERT : Impossibile scaricare l'allegato", Tap("novembre 2026"));
		Assert.DoesNotContain("CRASH", Do("ok"));
		Assert.Contains("ottobre 2026", Screen);
	}

	[Fact]
	public void DocumentsAreSearchedBrowsedAndDownloaded()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Documenti");
		Assert.Contains("Contratto di assunzione", Screen);

		Type("(Cerca)", "regol");
		// A search shows the Annulla toolbar item and filters the list; Annulla ends the search.
		Assert.Contains("toolbar Annulla", Screen);
		Assert.DoesNotContain("Calendario festività", Screen);
		Assert.Contains("Regolamento aziendale", Screen);
		Tap("toolbar Annulla");

		// Folders are opened one level at a time down to the document, whose detail offers the
		// download.
		Tap("toolbar Sfoglia");
		Tap("Documenti aziendali");
		Tap("Regolamenti");
		Tap("Regolamento aziendale");
		Assert.Contains("Versione 2026", Screen);
		Tap("button Scarica");
		Assert.Matches(@"FILE .*\.pdf", Do("ok"));
	}

	[Fact]
	public void LinksOpenThroughThePhoneAndTheEntryHidesWithoutLinks()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Altre applicazioni");
		Assert.Contains("Rubrica aziendale", Screen);
		Assert.Contains("OPEN https://formazione.example", Tap("Formazione online"));

		// With every external link removed, refreshing Home hides the menu entry.
		Store.Remove("externalLinks", _ => true);
		Menu("Home");
		Tap("toolbar Aggiorna");
		Do("menu");
		Assert.DoesNotContain("Altre applicazioni", Screen);
	}

	[Fact]
	public void CanteenOpensThePortalPageSignedIn()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Mensa");
		Assert.Contains("Dipendente/LoginMensa", Screen);
		Assert.Contains("Utente: mario.rossi", Screen);
	}

	[Fact]
	public void OlderPortalOpensTripsInTheBrowserAndTheOldCanteenPage()
	{
		// An older ApiVersion makes trips open in the browser on an .aspx page and the canteen use
		// its older page.
		Store.Settings["ApiVersion"] = "1.120.0";
		SignIn("mario.rossi", "Rossi2026!");
		Assert.Matches("OPEN .*public/MobileWebViewAccess.aspx.*rurl=dipendente%2fActGest_mobile.aspx", Menu("Trasferte"));
		Menu("Mensa");
		Assert.Contains("dipendente/PrenotazioneMensa.aspx", Screen);
		Assert.Contains("Utente: mario.rossi", Screen);
	}

	[Fact]
	public void TripsAreListedByMonthAndAnExpenseDocumentDownloaded()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Trasferte");
		InOrder("Bologna", "Roma");
		Assert.DoesNotContain("Napoli", Screen);
		// Napoli appears only after loading more items.
		Tap("button Carica altri elementi");
		Assert.Contains("Napoli", Screen);

		Tap("Roma");
		Assert.Contains("Riunione con il cliente", Screen);
		Assert.Contains("Totale: 75,90 €", Screen);
		// The Roma trip offers no deletion, only its expense document download.
		Assert.DoesNotContain("button Elimina", Screen);
		Tap("PASTO");
		Assert.Contains("Ricevuta_pranzo.pdf", Do("ok"));
	}

	[Fact]
	public void TripsOfTheWholeOldestMonthAreListed()
	{
		var trip = Store.First("trips", t => t.Is("LuogoTrasferta", "Torino"));
		// The first day of the month twelve months back: on the 15th of some month this is the 1st
		// of that month a year earlier.
		var firstDay = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-12);
		// A copy of the Torino trip with its own IDAct, place and one-day period on that first
		// day, which must still be listed.
		trip["IDAct"] = "ac700000-0000-4000-8000-000000000009";
		trip["LuogoTrasferta"] = "Genova";
		trip["DataInizio"] = J.Iso(firstDay);
		trip["DataFine"] = J.Iso(firstDay);
		Store.Add("trips", trip);
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Trasferte");
		Assert.Contains("Genova", Screen);
	}

	[Fact]
	public void TripIsDeletedOnAnExpiredTokenAndARefusedDeletionKeepsIt()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Trasferte");
		Tap("Bologna");
		// Raising LivelloApprovazione after the detail opened makes the deletion fail: the trip
		// stays and the detail page remains.
		Store.Update("trips", t => t.Is("LuogoTrasferta", "Bologna"), t => t["LivelloApprovazione"] = 5);
		Tap("button Elimina");
		Do("ok");
		Assert.NotNull(Store.First("trips", t => t.Is("LuogoTrasferta", "Bologna")));
		Assert.Contains("Dettaglio Trasferta", Screen);

		Do("back");
		Tap("Torino");
		// With the tokens expired the deletion still succeeds and the list returns without the
		// trip.
		Store.ExpireTokens();
		Tap("button Elimina");
		Do("ok");
		Assert.Null(Store.First("trips", t => t.Is("LuogoTrasferta", "Torino")));
		Assert.Contains("== Trasferte ==", Screen);
		Assert.DoesNotContain("Torino", Screen);
	}

	[Fact]
	public void NewAndEditedTripsOpenThePortalPageAndReloadAfter()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Trasferte");
		Tap("toolbar Nuova");
		Assert.Contains("Act/ActMobile", Screen);
		Assert.Contains("Utente: mario.rossi", Screen);
		var trip = Store.First("trips", t => t.Is("LuogoTrasferta", "Torino"));
		trip["IDAct"] = "ac700000-0000-4000-8000-000000000009";
		trip["LuogoTrasferta"] = "Firenze";
		// Added while the portal page is open; closing it must reload the list to show Firenze.
		Store.Add("trips", trip);
		Tap("toolbar Chiudi");
		Assert.Contains("Firenze", Screen);

		Tap("Torino");
		Tap("button Modifica");
		// The edit page URL carries the trip's own IDAct.
		Assert.Contains("idAct=ac700000-0000-4000-8000-000000000002", Screen);
		Store.Update("trips", t => t.Is("LuogoTrasferta", "Torino"), t => t["Attivita"] = "Collaudo");
		Tap("toolbar Chiudi");
		Assert.Contains("Collaudo", Screen);
	}

	[Fact]
	public void ShiftsStartTodayAndMoreLoadOnRequest()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Turni e servizi");
		Assert.Contains("Turno mattino", Screen);
		Assert.DoesNotContain("Turno di ieri", Screen);
		Assert.DoesNotContain("Turno di primavera", Screen);
		// A load that fails leaves the item to try again.
		var settings = Resolver.Resolve<SettingsService>();
		var portal = settings.GetWebApiUrl();
		// Port 1 refuses connections, so the first tap fails; after the address is restored the
		// second tap loads the next shifts.
		settings.SetWebApiUrl("http://127.0.0.1:1");
		Tap("CARICA ALTRI ELEMENTI");
		settings.SetWebApiUrl(portal);
		Tap("CARICA ALTRI ELEMENTI");
		Assert.Contains("Turno di primavera", Screen);
	}

	[Fact]
	public void BalancesDetailOpensTheCountersPage()
	{
		SignIn("mario.rossi", "Rossi2026!");
		// The button on Home opens the counters web page; Chiudi goes back to Home.
		Tap("button Dettaglio contatori");
		Assert.Contains("AccumuliGridsMobile", Screen);
		Assert.Contains("Utente: mario.rossi", Screen);
		Tap("toolbar Chiudi");
		Assert.Contains("== Home ==", Screen);
	}
}

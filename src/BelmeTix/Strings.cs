/*
 * Looks up user-facing text by key in one static dictionary that all instances share, returning
 * the key itself whenever no text is stored for it. Load fills that dictionary from an embedded
 * XML language resource chosen by language code. It deserializes the resource into the instance's
 * LangTextContainer and copies each name/value pair into the table. The constructor also rebuilds
 * the table from its own container, so constructing an instance after Load or AddKey throws away
 * what they stored. The hundreds of static properties are fixed keys passed through ReturnTxt. A
 * second part turns inline #a#/#b# markers (or <a>/<b> tags) in a Xamarin.Forms Label into styled
 * spans, or strips them again.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

namespace BelmeTix
{
	/// <summary>
	/// Instances only carry the deserialized container; lookups go through the static table, so the
	/// static properties work before or without any instance. Reaching Instance the first time runs
	/// the constructor, which resets that table.
	/// </summary>
	public class Strings
	{
		#region Properties

		/// <summary>
		/// The property name drops the diaeresis but the lookup key keeps it. The Name in the
		/// language file must carry the accented "ë" exactly, because the dictionary uses the
		/// default ordinal, case-sensitive comparer. A key spelled with a plain "e" falls back to
		/// returning this accented key string.
		/// </summary>
		public static string Trofeeen { get{ return Strings.ReturnTxt ("Trofeeën"); } } 
		/// <summary>
		/// Each getter runs a fresh lookup on every read, so after a later Load it returns the new
		/// language's text. A string already copied into a view or variable keeps the old text
		/// until that property is read again.
		/// </summary>
		public static string InvalidData { get{ return Strings.ReturnTxt ("InvalidData"); } } 
		/// <summary>
		/// When the loaded file has no entry named exactly "AppName", callers get the literal
		/// "AppName" back instead of null or an empty string. Missing translations therefore show
		/// up on screen as their key names.
		/// </summary>
		public static string AppName { get{ return Strings.ReturnTxt ("AppName"); } } 
		public static string SaveSuccess { get{ return Strings.ReturnTxt ("SaveSuccess"); } } 
		public static string Menu { get{ return Strings.ReturnTxt ("Menu"); } } 
		public static string AskNewBuff { get{ return Strings.ReturnTxt ("AskNewBuff"); } } 
		public static string Done { get{ return Strings.ReturnTxt ("Done"); } } 
		public static string Tijdlijn { get{ return Strings.ReturnTxt ("Tijdlijn"); } } 
		public static string RegisterExplanation { get{ return Strings.ReturnTxt ("RegisterExplanation"); } } 
		public static string UitlegWachtwoord { get{ return Strings.ReturnTxt ("UitlegWachtwoord"); } } 
		public static string AddAppointmentHelp { get{ return Strings.ReturnTxt ("AddAppointmentHelp"); } } 
		public static string InstellingenHelp { get{ return Strings.ReturnTxt ("InstellingenHelp"); } } 
		public static string MomentAlbumHelp { get{ return Strings.ReturnTxt ("MomentAlbumHelp"); } } 
		public static string UitlegMijnDag { get{ return Strings.ReturnTxt ("UitlegMijnDag"); } } 
		public static string UitlegMijnWeek { get{ return Strings.ReturnTxt ("UitlegMijnWeek"); } } 
		public static string UitlegChat { get{ return Strings.ReturnTxt ("UitlegChat"); } } 
		public static string UitlegGames { get{ return Strings.ReturnTxt ("UitlegGames"); } } 
		public static string UitlegLogbook { get{ return Strings.ReturnTxt ("UitlegLogbook"); } } 
		public static string UitlegKoppelen { get{ return Strings.ReturnTxt ("UitlegKoppelen"); } } 
		public static string MijnDag { get{ return Strings.ReturnTxt ("MijnDag"); } } 
		public static string MijnWeek { get{ return Strings.ReturnTxt ("MijnWeek"); } } 
		public static string Spelen { get{ return Strings.ReturnTxt ("Spelen"); } } 
		public static string Fotos { get{ return Strings.ReturnTxt ("Fotos"); } } 
		public static string Logboek { get{ return Strings.ReturnTxt ("Logboek"); } } 
		public static string Jaren { get{ return Strings.ReturnTxt ("Jaren"); } } 
		public static string Maanden { get{ return Strings.ReturnTxt ("Maanden"); } } 
		public static string Weken { get{ return Strings.ReturnTxt ("Weken"); } } 
		public static string Dagen { get{ return Strings.ReturnTxt ("Dagen"); } } 
		public static string Uren { get{ return Strings.ReturnTxt ("Uren"); } } 
		public static string Minuten { get{ return Strings.ReturnTxt ("Minuten"); } } 
		/// <summary>
		/// The key casing differs between neighbouring keys, for example "Ruim_Een_Jaar" here and
		/// "Ruim_een_maand" two lines below. Each key must match the file's Name with the same
		/// casing, because lookups are case-sensitive.
		/// </summary>
		public static string Ruim_Een_Jaar { get{ return Strings.ReturnTxt ("Ruim_Een_Jaar"); } } 
		public static string Week { get{ return Strings.ReturnTxt ("Week"); } } 
		public static string Ruim_een_maand { get{ return Strings.ReturnTxt ("Ruim_een_maand"); } } 
		public static string HalfUur { get{ return Strings.ReturnTxt ("HalfUur"); } } 
		public static string Eendag { get{ return Strings.ReturnTxt ("Eendag"); } } 
		public static string EenUur { get{ return Strings.ReturnTxt ("EenUur"); } } 
		public static string DrieKwartUuur { get{ return Strings.ReturnTxt ("DrieKwartUuur"); } } 
		public static string Bevestigingscode { get{ return Strings.ReturnTxt ("Bevestigingscode"); } } 
		public static string ErrorGCMRegister { get{ return Strings.ReturnTxt ("ErrorGCMRegister"); } } 
		public static string ErrorVideoChat { get{ return Strings.ReturnTxt ("ErrorVideoChat"); } } 
		public static string InternetDisconnected { get{ return Strings.ReturnTxt ("InternetDisconnected"); } } 
		public static string ErrorAanmeldGegevensIncompleet { get{ return Strings.ReturnTxt ("ErrorAanmeldGegevensIncompleet"); } } 
		public static string EULATitle { get{ return Strings.ReturnTxt ("EULATitle"); } } 
		public static string NotYetUser { get{ return Strings.ReturnTxt ("NotYetUser"); } } 
		public static string RegisterHere { get{ return Strings.ReturnTxt ("RegisterHere"); } } 
		public static string Complete { get{ return Strings.ReturnTxt ("Complete"); } } 
		public static string ChatIsOnline { get{ return Strings.ReturnTxt ("ChatIsOnline"); } } 
		public static string ChatIsOffline { get{ return Strings.ReturnTxt ("ChatIsOffline"); } } 
		public static string ChatNewMessages { get{ return Strings.ReturnTxt ("ChatNewMessages"); } } 
		public static string ChatNewMessage { get{ return Strings.ReturnTxt ("ChatNewMessage"); } } 
		public static string ChatNoMessages { get{ return Strings.ReturnTxt ("ChatNoMessages"); } } 
		public static string ChatContact { get{ return Strings.ReturnTxt ("ChatContact"); } } 
		public static string ChatLoading { get{ return Strings.ReturnTxt ("ChatLoading"); } } 
		public static string ChatToday { get{ return Strings.ReturnTxt ("ChatToday"); } } 
		public static string ChatMessageDisplayHelp { get{ return Strings.ReturnTxt ("ChatMessageDisplayHelp"); } } 
		public static string CareReceiverNotConnected { get{ return Strings.ReturnTxt ("CareReceiverNotConnected"); } } 
		public static string CaretakerNotConnected { get{ return Strings.ReturnTxt ("CaretakerNotConnected"); } } 
		public static string ToOptions { get{ return Strings.ReturnTxt ("ToOptions"); } } 
		public static string Refresh { get{ return Strings.ReturnTxt ("Refresh"); } } 
		public static string UserContacts { get{ return Strings.ReturnTxt ("UserContacts"); } } 
		public static string AppointmentOnDay { get{ return Strings.ReturnTxt ("AppointmentOnDay"); } } 
		public static string AddAppointmentItem { get{ return Strings.ReturnTxt ("AddAppointmentItem"); } } 
		public static string MakeAppointment { get{ return Strings.ReturnTxt ("MakeAppointment"); } } 
		public static string AppointmentInComplete { get{ return Strings.ReturnTxt ("AppointmentInComplete"); } } 
		public static string AppointmentOfUser { get{ return Strings.ReturnTxt ("AppointmentOfUser"); } } 
		public static string AppointmentDateSectionTitle { get{ return Strings.ReturnTxt ("AppointmentDateSectionTitle"); } } 
		public static string AppointmentTimeSectionTitle { get{ return Strings.ReturnTxt ("AppointmentTimeSectionTitle"); } } 
		public static string AppointmentActivitySectionTitle { get{ return Strings.ReturnTxt ("AppointmentActivitySectionTitle"); } } 
		public static string AppointmentWholeday { get{ return Strings.ReturnTxt ("AppointmentWholeday"); } } 
		public static string AppointmentDescriptionTitle { get{ return Strings.ReturnTxt ("AppointmentDescriptionTitle"); } } 
		public static string AppointmentDescription { get{ return Strings.ReturnTxt ("AppointmentDescription"); } } 
		public static string AppointmentStep1 { get{ return Strings.ReturnTxt ("AppointmentStep1"); } } 
		public static string AppointmentStep2 { get{ return Strings.ReturnTxt ("AppointmentStep2"); } } 
		public static string AppointmentStep3 { get{ return Strings.ReturnTxt ("AppointmentStep3"); } } 
		public static string SavingPhotos { get{ return Strings.ReturnTxt ("SavingPhotos"); } } 
		public static string AppointmentStartDateIsInthePast { get{ return Strings.ReturnTxt ("AppointmentStartDateIsInthePast"); } } 
		public static string AppointmentEndDateBeforeStartDate { get{ return Strings.ReturnTxt ("AppointmentEndDateBeforeStartDate"); } } 
		public static string AppointmentEndTimeBeforeStartTime { get{ return Strings.ReturnTxt ("AppointmentEndTimeBeforeStartTime"); } } 
		public static string AppointmentUpdateAgenda { get{ return Strings.ReturnTxt ("AppointmentUpdateAgenda"); } } 
		public static string AppointmentUpdateLogBook { get{ return Strings.ReturnTxt ("AppointmentUpdateLogBook"); } } 
		public static string AlarmSuccessFor { get{ return Strings.ReturnTxt ("AlarmSuccessFor"); } } 
		public static string AlarmSpeakAboutToStart { get{ return Strings.ReturnTxt ("AlarmSpeakAboutToStart"); } } 
		public static string AlarmMissedFor { get{ return Strings.ReturnTxt ("AlarmMissedFor"); } } 
		public static string AlarmMissedAlarm { get{ return Strings.ReturnTxt ("AlarmMissedAlarm"); } } 
		public static string AlarmMissedAppointment { get{ return Strings.ReturnTxt ("AlarmMissedAppointment"); } } 
		/// <summary>
		/// These picker keys are plain lookups like the rest. Any numbers or placeholders that
		/// belong in the text are not inserted here; callers that need them must add them to the
		/// returned string themselves.
		/// </summary>
		public static string AlarmPickerMinutesAdvanced { get{ return Strings.ReturnTxt ("AlarmPickerMinutesAdvanced"); } } 
		public static string AlarmPickerHoursAdvanced { get{ return Strings.ReturnTxt ("AlarmPickerHoursAdvanced"); } } 
		public static string AlarmPickerDaysAdvanced { get{ return Strings.ReturnTxt ("AlarmPickerDaysAdvanced"); } } 
		public static string AlarmPickerStartAdvanced { get{ return Strings.ReturnTxt ("AlarmPickerStartAdvanced"); } } 
		public static string AlarmTitle { get{ return Strings.ReturnTxt ("AlarmTitle"); } } 
		public static string AlarmOn { get{ return Strings.ReturnTxt ("AlarmOn"); } } 
		public static string AlarmOff { get{ return Strings.ReturnTxt ("AlarmOff"); } } 
		public static string SpeakInternetDisconnected { get{ return Strings.ReturnTxt ("SpeakInternetDisconnected"); } } 
		public static string SpeakIncommingMessage { get{ return Strings.ReturnTxt ("SpeakIncommingMessage"); } } 
		public static string ErrorDuplicate { get{ return Strings.ReturnTxt ("ErrorDuplicate"); } } 
		public static string ErrorDuplicateTitle { get{ return Strings.ReturnTxt ("ErrorDuplicateTitle"); } } 
		public static string MomentUniqueTitle { get{ return Strings.ReturnTxt ("MomentUniqueTitle"); } } 
		public static string Confirm { get{ return Strings.ReturnTxt ("Confirm"); } } 
		public static string MomentConfirmDelete { get{ return Strings.ReturnTxt ("MomentConfirmDelete"); } } 
		public static string ErrorMissingPhoto { get{ return Strings.ReturnTxt ("ErrorMissingPhoto"); } } 
		public static string MomentPleaseAddPhoto { get{ return Strings.ReturnTxt ("MomentPleaseAddPhoto"); } } 
		public static string MomentSelectAPhoto { get{ return Strings.ReturnTxt ("MomentSelectAPhoto"); } } 
		public static string ErrorAndTryAgain { get{ return Strings.ReturnTxt ("ErrorAndTryAgain"); } } 
		public static string ErrorMomentPhotoAlreadyExists { get{ return Strings.ReturnTxt ("ErrorMomentPhotoAlreadyExists"); } } 
		public static string MomentTitle { get{ return Strings.ReturnTxt ("MomentTitle"); } } 
		public static string MomentSetUniqueTitle { get{ return Strings.ReturnTxt ("MomentSetUniqueTitle"); } } 
		public static string MomentDate { get{ return Strings.ReturnTxt ("MomentDate"); } } 
		public static string MomentAddPhotoHelp { get{ return Strings.ReturnTxt ("MomentAddPhotoHelp"); } } 
		public static string MomentEdit { get{ return Strings.ReturnTxt ("MomentEdit"); } } 
		public static string MomentCreate { get{ return Strings.ReturnTxt ("MomentCreate"); } } 
		public static string InstellingenGekoppeld { get{ return Strings.ReturnTxt ("InstellingenGekoppeld"); } } 
		public static string Moment { get{ return Strings.ReturnTxt ("Moment"); } } 
		public static string ErrorNoMomentsInAlbum { get{ return Strings.ReturnTxt ("ErrorNoMomentsInAlbum"); } } 
		public static string EditPage { get{ return Strings.ReturnTxt ("EditPage"); } } 
		public static string MomentWelcomeCareTaker { get{ return Strings.ReturnTxt ("MomentWelcomeCareTaker"); } } 
		public static string MomentWelcomeCareReceiver { get{ return Strings.ReturnTxt ("MomentWelcomeCareReceiver"); } } 
		public static string GamesAskGameType { get{ return Strings.ReturnTxt ("GamesAskGameType"); } } 
		public static string GamesMemory { get{ return Strings.ReturnTxt ("GamesMemory"); } } 
		public static string GamesWordSearch { get{ return Strings.ReturnTxt ("GamesWordSearch"); } } 
		public static string GamesAskMultiplay { get{ return Strings.ReturnTxt ("GamesAskMultiplay"); } } 
		public static string GamesYourName { get{ return Strings.ReturnTxt ("GamesYourName"); } } 
		public static string GamesEnterYourName { get{ return Strings.ReturnTxt ("GamesEnterYourName"); } } 
		public static string GamesEnterOtherName { get{ return Strings.ReturnTxt ("GamesEnterOtherName"); } } 
		public static string GamesSoloGame { get{ return Strings.ReturnTxt ("GamesSoloGame"); } } 
		public static string GamesMulitplay { get{ return Strings.ReturnTxt ("GamesMulitplay"); } } 
		public static string GamesPlayer2 { get{ return Strings.ReturnTxt ("GamesPlayer2"); } } 
		public static string GamesStopPlay { get{ return Strings.ReturnTxt ("GamesStopPlay"); } } 
		public static string GamesRetryPlay { get{ return Strings.ReturnTxt ("GamesRetryPlay"); } } 
		public static string GamesPlayerTurn { get{ return Strings.ReturnTxt ("GamesPlayerTurn"); } } 
		public static string GamesPlayCorrect { get{ return Strings.ReturnTxt ("GamesPlayCorrect"); } } 
		public static string GamesPlayFault { get{ return Strings.ReturnTxt ("GamesPlayFault"); } } 
		public static string GamesLoadingMemory { get{ return Strings.ReturnTxt ("GamesLoadingMemory"); } } 
		public static string GamesLoadingWords { get{ return Strings.ReturnTxt ("GamesLoadingWords"); } } 
		public static string GamesLoadingGame { get{ return Strings.ReturnTxt ("GamesLoadingGame"); } } 
		public static string ErrorLoadingGameMemory { get{ return Strings.ReturnTxt ("ErrorLoadingGameMemory"); } } 
		public static string GamesRound { get{ return Strings.ReturnTxt ("GamesRound"); } } 
		public static string GamesDraw { get{ return Strings.ReturnTxt ("GamesDraw"); } } 
		public static string GamesPlayerWon { get{ return Strings.ReturnTxt ("GamesPlayerWon"); } } 
		public static string GamesSuccesWithinRounds { get{ return Strings.ReturnTxt ("GamesSuccesWithinRounds"); } } 
		public static string GamesWordsLeft { get{ return Strings.ReturnTxt ("GamesWordsLeft"); } } 
		public static string GamesCurrentMemoryRound { get{ return Strings.ReturnTxt ("GamesCurrentMemoryRound"); } } 
		public static string GamesCurrentWordRound { get{ return Strings.ReturnTxt ("GamesCurrentWordRound"); } } 
		public static string VideochatNoUserFound { get{ return Strings.ReturnTxt ("VideochatNoUserFound"); } } 
		public static string VideochatCalling { get{ return Strings.ReturnTxt ("VideochatCalling"); } } 
		public static string VideochatTryReachingYou { get{ return Strings.ReturnTxt ("VideochatTryReachingYou"); } } 
		public static string VideochatReceiving { get{ return Strings.ReturnTxt ("VideochatReceiving"); } } 
		public static string VideochatMissedCall { get{ return Strings.ReturnTxt ("VideochatMissedCall"); } } 
		public static string VideochatCallFailedRetry { get{ return Strings.ReturnTxt ("VideochatCallFailedRetry"); } } 
		public static string VideochatConnectWith { get{ return Strings.ReturnTxt ("VideochatConnectWith"); } } 
		public static string VideochatSessionPaused { get{ return Strings.ReturnTxt ("VideochatSessionPaused"); } } 
		public static string VideochatSessionEnd { get{ return Strings.ReturnTxt ("VideochatSessionEnd"); } } 
		public static string HeaderVandaagIs { get{ return Strings.ReturnTxt ("HeaderVandaagIs"); } } 
		public static string HeaderIkZorgVoor { get{ return Strings.ReturnTxt ("HeaderIkZorgVoor"); } } 
		public static string HeaderMakingAppintment { get{ return Strings.ReturnTxt ("HeaderMakingAppintment"); } } 
		public static string HeaderNoCouplingCareReceiver { get{ return Strings.ReturnTxt ("HeaderNoCouplingCareReceiver"); } } 
		public static string HeaderVandaagIsExt { get{ return Strings.ReturnTxt ("HeaderVandaagIsExt"); } } 
		public static string ScreensaverLoadingMoments { get{ return Strings.ReturnTxt ("ScreensaverLoadingMoments"); } } 
		public static string ScreensaverEmptyMoments { get{ return Strings.ReturnTxt ("ScreensaverEmptyMoments"); } } 
		public static string ScreenSaverNextAppointmentCountdown { get{ return Strings.ReturnTxt ("ScreenSaverNextAppointmentCountdown"); } } 
		public static string MediaLoading { get{ return Strings.ReturnTxt ("MediaLoading"); } } 
		public static string ErrorLoadingMedia { get{ return Strings.ReturnTxt ("ErrorLoadingMedia"); } } 
		public static string KioskLoading { get{ return Strings.ReturnTxt ("KioskLoading"); } } 
		public static string ErrorLoadingKiosk { get{ return Strings.ReturnTxt ("ErrorLoadingKiosk"); } } 
		public static string ErrorNotFound404 { get{ return Strings.ReturnTxt ("ErrorNotFound404"); } } 
		public static string InstellingenAskSubscription { get{ return Strings.ReturnTxt ("InstellingenAskSubscription"); } } 
		public static string InstellingenSubscription { get{ return Strings.ReturnTxt ("InstellingenSubscription"); } } 
		public static string InstellingenPhotoAlbum { get{ return Strings.ReturnTxt ("InstellingenPhotoAlbum"); } } 
		public static string InstellingenBeeldBellen { get{ return Strings.ReturnTxt ("InstellingenBeeldBellen"); } } 
		public static string InstellingenMessages { get{ return Strings.ReturnTxt ("InstellingenMessages"); } } 
		public static string InstellingenMoments { get{ return Strings.ReturnTxt ("InstellingenMoments"); } } 
		public static string InstellingenAppointments { get{ return Strings.ReturnTxt ("InstellingenAppointments"); } } 
		public static string InstellingEditEmail { get{ return Strings.ReturnTxt ("InstellingEditEmail"); } } 
		public static string InstellingEditGender { get{ return Strings.ReturnTxt ("InstellingEditGender"); } } 
		public static string InstellingEditBirthday { get{ return Strings.ReturnTxt ("InstellingEditBirthday"); } } 
		public static string InstellingEditProvince { get{ return Strings.ReturnTxt ("InstellingEditProvince"); } } 
		public static string RegisterAsCarereceiver { get{ return Strings.ReturnTxt ("RegisterAsCarereceiver"); } } 
		public static string RegisterAsCaretaker { get{ return Strings.ReturnTxt ("RegisterAsCaretaker"); } } 
		public static string AgendaTypeDokter { get{ return Strings.ReturnTxt ("AgendaTypeDokter"); } } 
		public static string AgendaTypeZiekenhuis { get{ return Strings.ReturnTxt ("AgendaTypeZiekenhuis"); } } 
		public static string AgendaTypeMedicijnen { get{ return Strings.ReturnTxt ("AgendaTypeMedicijnen"); } } 
		public static string AgendaTypeVerjaardag { get{ return Strings.ReturnTxt ("AgendaTypeVerjaardag"); } } 
		public static string AgendaTypeEten_en_drinken { get{ return Strings.ReturnTxt ("AgendaTypeEten_en_drinken"); } } 
		public static string AgendaTypeVuilnis { get{ return Strings.ReturnTxt ("AgendaTypeVuilnis"); } } 
		public static string AgendaTypeActiviteit { get{ return Strings.ReturnTxt ("AgendaTypeActiviteit"); } } 
		public static string AgendaTypeAnders { get{ return Strings.ReturnTxt ("AgendaTypeAnders"); } } 
		public static string AgendaTitleDokter { get{ return Strings.ReturnTxt ("AgendaTitleDokter"); } } 
		public static string AgendaTitleZiekenhuis { get{ return Strings.ReturnTxt ("AgendaTitleZiekenhuis"); } } 
		public static string AgendaTitleMedicijnen { get{ return Strings.ReturnTxt ("AgendaTitleMedicijnen"); } } 
		public static string AgendaTitleVerjaardag { get{ return Strings.ReturnTxt ("AgendaTitleVerjaardag"); } } 
		public static string AgendaTitleEten_en_drinken { get{ return Strings.ReturnTxt ("AgendaTitleEten_en_drinken"); } } 
		public static string AgendaTitleVuilnis { get{ return Strings.ReturnTxt ("AgendaTitleVuilnis"); } } 
		public static string AgendaTitleActiviteit { get{ return Strings.ReturnTxt ("AgendaTitleActiviteit"); } } 
		public static string AgendaTitleAnders { get{ return Strings.ReturnTxt ("AgendaTitleAnders"); } } 
		public static string AgendaDescDokter { get{ return Strings.ReturnTxt ("AgendaDescDokter"); } } 
		public static string AgendaDescZiekenhuis { get{ return Strings.ReturnTxt ("AgendaDescZiekenhuis"); } } 
		public static string AgendaDescMedicijnen { get{ return Strings.ReturnTxt ("AgendaDescMedicijnen"); } } 
		public static string AgendaDescVerjaardag { get{ return Strings.ReturnTxt ("AgendaDescVerjaardag"); } } 
		public static string AgendaDescEten_en_drinken { get{ return Strings.ReturnTxt ("AgendaDescEten_en_drinken"); } } 
		public static string AgendaDescVuilnis { get{ return Strings.ReturnTxt ("AgendaDescVuilnis"); } } 
		public static string AgendaDescActiviteit { get{ return Strings.ReturnTxt ("AgendaDescActiviteit"); } } 
		public static string AgendaDescAnders { get{ return Strings.ReturnTxt ("AgendaDescAnders"); } } 
		public static string CreatingAccount { get{ return Strings.ReturnTxt ("CreatingAccount"); } } 
		public static string InvalidCredentials { get{ return Strings.ReturnTxt ("InvalidCredentials"); } } 
		public static string InvalidLoginUser { get{ return Strings.ReturnTxt ("InvalidLoginUser"); } } 
		public static string NoInternetConnection { get{ return Strings.ReturnTxt ("NoInternetConnection"); } } 
		public static string Update { get{ return Strings.ReturnTxt ("Update"); } } 
		public static string InvalidAccountData { get{ return Strings.ReturnTxt ("InvalidAccountData"); } } 
		public static string Firstname { get{ return Strings.ReturnTxt ("Firstname"); } } 
		public static string Lastname { get{ return Strings.ReturnTxt ("Lastname"); } } 
		public static string EmailAddres { get{ return Strings.ReturnTxt ("EmailAddres"); } } 
		public static string Password { get{ return Strings.ReturnTxt ("Password"); } } 
		public static string PasswordVerify { get{ return Strings.ReturnTxt ("PasswordVerify"); } } 
		public static string ConfirmCode { get{ return Strings.ReturnTxt ("ConfirmCode"); } } 
		public static string DementiaCode { get{ return Strings.ReturnTxt ("DementiaCode"); } } 
		public static string IAPPurchase { get{ return Strings.ReturnTxt ("IAPPurchase"); } } 
		public static string LeesAlgemeneVoorwaarden { get{ return Strings.ReturnTxt ("LeesAlgemeneVoorwaarden"); } } 
		public static string Voorwaarden { get{ return Strings.ReturnTxt ("Voorwaarden"); } } 
		public static string VoorwaardenDesc { get{ return Strings.ReturnTxt ("VoorwaardenDesc"); } } 
		public static string ChangePassword { get{ return Strings.ReturnTxt ("ChangePassword"); } } 
		public static string PasswordForgot { get{ return Strings.ReturnTxt ("PasswordForgot"); } } 
		public static string EntryFirstname { get{ return Strings.ReturnTxt ("EntryFirstname"); } } 
		public static string EntryLastname { get{ return Strings.ReturnTxt ("EntryLastname"); } } 
		public static string EntryEmail { get{ return Strings.ReturnTxt ("EntryEmail"); } } 
		public static string EntryPassword { get{ return Strings.ReturnTxt ("EntryPassword"); } } 
		public static string EntryPasswordVerify { get{ return Strings.ReturnTxt ("EntryPasswordVerify"); } } 
		public static string EntryCoupling { get{ return Strings.ReturnTxt ("EntryCoupling"); } } 
		public static string EntryZorgFirstname { get{ return Strings.ReturnTxt ("EntryZorgFirstname"); } } 
		public static string EntryZorgLastname { get{ return Strings.ReturnTxt ("EntryZorgLastname"); } } 
		public static string EntryZorgEmail { get{ return Strings.ReturnTxt ("EntryZorgEmail"); } } 
		public static string EntryZorgPassword { get{ return Strings.ReturnTxt ("EntryZorgPassword"); } } 
		public static string EntryZorgPasswordVerify { get{ return Strings.ReturnTxt ("EntryZorgPasswordVerify"); } } 
		public static string EntryZorgCoupling { get{ return Strings.ReturnTxt ("EntryZorgCoupling"); } } 
		public static string Loading { get{ return Strings.ReturnTxt ("Loading"); } } 
		public static string Registreren { get{ return Strings.ReturnTxt ("Registreren"); } } 
		public static string RegistrerenHelp { get{ return Strings.ReturnTxt ("RegistrerenHelp"); } } 
		public static string InfoTitle { get{ return Strings.ReturnTxt ("InfoTitle"); } } 
		public static string Instellingen { get{ return Strings.ReturnTxt ("Instellingen"); } } 
		public static string PatientInstellingen { get{ return Strings.ReturnTxt ("PatientInstellingen"); } } 
		public static string Instellingen2 { get{ return Strings.ReturnTxt ("Instellingen2"); } } 
		public static string PatientInstellingen2 { get{ return Strings.ReturnTxt ("PatientInstellingen2"); } } 
		public static string Save { get{ return Strings.ReturnTxt ("Save"); } } 
		public static string Saving { get{ return Strings.ReturnTxt ("Saving"); } } 
		public static string Edit { get{ return Strings.ReturnTxt ("Edit"); } } 
		public static string PhotoEdit { get{ return Strings.ReturnTxt ("PhotoEdit"); } } 
		public static string CouplingCode { get{ return Strings.ReturnTxt ("CouplingCode"); } } 
		public static string DayOfBirth { get{ return Strings.ReturnTxt ("DayOfBirth"); } } 
		public static string EditPassword { get{ return Strings.ReturnTxt ("EditPassword"); } } 
		public static string SubscriptionCodeSend { get{ return Strings.ReturnTxt ("SubscriptionCodeSend"); } } 
		public static string HoofdMantelzorger { get{ return Strings.ReturnTxt ("HoofdMantelzorger"); } } 
		public static string ActivePatient { get{ return Strings.ReturnTxt ("ActivePatient"); } } 
		public static string Patient { get{ return Strings.ReturnTxt ("Patient"); } } 
		public static string Mantelzorger { get{ return Strings.ReturnTxt ("Mantelzorger"); } } 
		public static string Mantelzorgers { get{ return Strings.ReturnTxt ("Mantelzorgers"); } } 
		public static string Profiel { get{ return Strings.ReturnTxt ("Profiel"); } } 
		public static string BusyUpdate { get{ return Strings.ReturnTxt ("BusyUpdate"); } } 
		public static string Busy { get{ return Strings.ReturnTxt ("Busy"); } } 
		/// <summary>
		/// The key is passed through unchanged like every other property. Whatever character or
		/// text the language file stores under "RepeatChar" is returned as is, and the literal
		/// "RepeatChar" comes back if the file has no such entry.
		/// </summary>
		public static string RepeatChar { get{ return Strings.ReturnTxt ("RepeatChar"); } } 
		public static string PleaseRegisterTitle { get{ return Strings.ReturnTxt ("PleaseRegisterTitle"); } } 
		public static string PleaseRegister { get{ return Strings.ReturnTxt ("PleaseRegister"); } } 
		public static string PleaseRegisterMobile { get{ return Strings.ReturnTxt ("PleaseRegisterMobile"); } } 
		public static string WachtwoordWijzigen { get{ return Strings.ReturnTxt ("WachtwoordWijzigen"); } } 
		public static string EmailCouplingCode { get{ return Strings.ReturnTxt ("EmailCouplingCode"); } } 
		public static string DeleteAppointmentTitle { get{ return Strings.ReturnTxt ("DeleteAppointmentTitle"); } } 
		public static string DeleteAppointmentMsg { get{ return Strings.ReturnTxt ("DeleteAppointmentMsg"); } } 
		public static string DeleteOnlyOneRepeatAppointmentMsg { get{ return Strings.ReturnTxt ("DeleteOnlyOneRepeatAppointmentMsg"); } } 
		public static string DeleteAllAfterRepeatAppointmentMsg { get{ return Strings.ReturnTxt ("DeleteAllAfterRepeatAppointmentMsg"); } } 
		public static string UserHasPendingRequest { get{ return Strings.ReturnTxt ("UserHasPendingRequest"); } } 
		public static string UserDidNotRespondRequest { get{ return Strings.ReturnTxt ("UserDidNotRespondRequest"); } } 
		public static string AskPatientChange { get{ return Strings.ReturnTxt ("AskPatientChange"); } } 
		public static string SetPatientChange { get{ return Strings.ReturnTxt ("SetPatientChange"); } } 
		public static string PatientChangeTitle { get{ return Strings.ReturnTxt ("PatientChangeTitle"); } } 
		public static string AskAcceptPendingRequest { get{ return Strings.ReturnTxt ("AskAcceptPendingRequest"); } } 
		public static string AskAcceptPendingRequestToPatient { get{ return Strings.ReturnTxt ("AskAcceptPendingRequestToPatient"); } } 
		public static string AcceptPendingRequestTitle { get{ return Strings.ReturnTxt ("AcceptPendingRequestTitle"); } } 
		public static string AskDenyFriendRequest { get{ return Strings.ReturnTxt ("AskDenyFriendRequest"); } } 
		public static string AskDenyFriendRequestTitle { get{ return Strings.ReturnTxt ("AskDenyFriendRequestTitle"); } } 
		public static string AskDenyPatient { get{ return Strings.ReturnTxt ("AskDenyPatient"); } } 
		public static string AskDenyMantelzorger { get{ return Strings.ReturnTxt ("AskDenyMantelzorger"); } } 
		public static string AskDenyMantelzorgerRequestTitle { get{ return Strings.ReturnTxt ("AskDenyMantelzorgerRequestTitle"); } } 
		public static string AskSelectPhotoCamera { get{ return Strings.ReturnTxt ("AskSelectPhotoCamera"); } } 
		public static string AskSelectPhotoLibrary { get{ return Strings.ReturnTxt ("AskSelectPhotoLibrary"); } } 
		public static string SelectPhotoFromCamera { get{ return Strings.ReturnTxt ("SelectPhotoFromCamera"); } } 
		public static string SelectPhotoFromLibrary { get{ return Strings.ReturnTxt ("SelectPhotoFromLibrary"); } } 
		public static string SelectPhotoFromMoments { get{ return Strings.ReturnTxt ("SelectPhotoFromMoments"); } } 
		public static string SelectDefaultPhoto { get{ return Strings.ReturnTxt ("SelectDefaultPhoto"); } } 
		public static string ClickToChangeFoto { get{ return Strings.ReturnTxt ("ClickToChangeFoto"); } } 
		public static string ProfielPhotoChange { get{ return Strings.ReturnTxt ("ProfielPhotoChange"); } } 
		public static string EditCouplings { get{ return Strings.ReturnTxt ("EditCouplings"); } } 
		public static string RetrievingContacts { get{ return Strings.ReturnTxt ("RetrievingContacts"); } } 
		public static string SendCouplingRequest { get{ return Strings.ReturnTxt ("SendCouplingRequest"); } } 
		public static string HasUnfriended { get{ return Strings.ReturnTxt ("HasUnfriended"); } } 
		public static string GeenPatientGekoppeld { get{ return Strings.ReturnTxt ("GeenPatientGekoppeld"); } } 
		public static string AskChangeCouplingCode { get{ return Strings.ReturnTxt ("AskChangeCouplingCode"); } } 
		public static string AskChangeRepeatMsg { get{ return Strings.ReturnTxt ("AskChangeRepeatMsg"); } } 
		public static string AskChangeRepeatOnceOnlyMsg { get{ return Strings.ReturnTxt ("AskChangeRepeatOnceOnlyMsg"); } } 
		public static string ChangeRepeatTitle { get{ return Strings.ReturnTxt ("ChangeRepeatTitle"); } } 
		public static string AppointmentSaveCancelledMsg { get{ return Strings.ReturnTxt ("AppointmentSaveCancelledMsg"); } } 
		public static string CancelTitle { get{ return Strings.ReturnTxt ("CancelTitle"); } } 
		public static string SubscriptionCode { get{ return Strings.ReturnTxt ("SubscriptionCode"); } } 
		public static string UserUpdated { get{ return Strings.ReturnTxt ("UserUpdated"); } } 
		public static string AgendaUpdated { get{ return Strings.ReturnTxt ("AgendaUpdated"); } } 
		public static string AddCouplingCodeDlgTitle { get{ return Strings.ReturnTxt ("AddCouplingCodeDlgTitle"); } } 
		public static string AddCouplingCodeDlgDescription { get{ return Strings.ReturnTxt ("AddCouplingCodeDlgDescription"); } } 
		public static string AskSubscriptionCodeDlgDescription { get{ return Strings.ReturnTxt ("AskSubscriptionCodeDlgDescription"); } } 
		public static string AskSubscriptionCodeDlgTitle { get{ return Strings.ReturnTxt ("AskSubscriptionCodeDlgTitle"); } } 
		public static string AddEmailCouplingDlgDescription { get{ return Strings.ReturnTxt ("AddEmailCouplingDlgDescription"); } } 
		public static string AddEmailCouplingDlgTitle { get{ return Strings.ReturnTxt ("AddEmailCouplingDlgTitle"); } } 
		public static string RequestConfirmCodeDlgDescription { get{ return Strings.ReturnTxt ("RequestConfirmCodeDlgDescription"); } } 
		public static string RequestConfirmCodeDlgTitle { get{ return Strings.ReturnTxt ("RequestConfirmCodeDlgTitle"); } } 
		public static string ConfirmCodeReceivedDlgDescription { get{ return Strings.ReturnTxt ("ConfirmCodeReceivedDlgDescription"); } } 
		public static string ConfirmCodeReceivedDlgTitle { get{ return Strings.ReturnTxt ("ConfirmCodeReceivedDlgTitle"); } } 
		public static string RequestPasswordDlgDescription { get{ return Strings.ReturnTxt ("RequestPasswordDlgDescription"); } } 
		public static string RequestPasswordCodeDlgTitle { get{ return Strings.ReturnTxt ("RequestPasswordCodeDlgTitle"); } } 
		public static string PasswordChangedDlgDescription { get{ return Strings.ReturnTxt ("PasswordChangedDlgDescription"); } } 
		public static string PasswordChangedDlgTitle { get{ return Strings.ReturnTxt ("PasswordChangedDlgTitle"); } } 
		public static string PasswordEditDesc { get{ return Strings.ReturnTxt ("PasswordEditDesc"); } } 
		public static string AskConfirmCodeDlgDescription { get{ return Strings.ReturnTxt ("AskConfirmCodeDlgDescription"); } } 
		public static string VersionErrorTitle { get{ return Strings.ReturnTxt ("VersionErrorTitle"); } } 
		public static string ErrorTitle { get{ return Strings.ReturnTxt ("ErrorTitle"); } } 
		public static string ErrorGegevensNietCompleet { get{ return Strings.ReturnTxt ("ErrorGegevensNietCompleet"); } } 
		public static string ErrorEmailBekendOpDeServer { get{ return Strings.ReturnTxt ("ErrorEmailBekendOpDeServer"); } } 
		public static string ErrorEmailOnBekendOpServer { get{ return Strings.ReturnTxt ("ErrorEmailOnBekendOpServer"); } } 
		public static string ErrorCodeOnBekendOpServer { get{ return Strings.ReturnTxt ("ErrorCodeOnBekendOpServer"); } } 
		public static string ErrorCodeIngebruikOpServer { get{ return Strings.ReturnTxt ("ErrorCodeIngebruikOpServer"); } } 
		public static string ErrorFriendshipInvalidUser { get{ return Strings.ReturnTxt ("ErrorFriendshipInvalidUser"); } } 
		public static string ErrorFriendshipInvalidUserByCode { get{ return Strings.ReturnTxt ("ErrorFriendshipInvalidUserByCode"); } } 
		public static string ErrorFriendshipDuplicateUser { get{ return Strings.ReturnTxt ("ErrorFriendshipDuplicateUser"); } } 
		public static string ErrorFriendshipDuplicateUserByCode { get{ return Strings.ReturnTxt ("ErrorFriendshipDuplicateUserByCode"); } } 
		public static string ErrorFriendshipIsUser { get{ return Strings.ReturnTxt ("ErrorFriendshipIsUser"); } } 
		public static string ErrorFriendshipIsUserByCode { get{ return Strings.ReturnTxt ("ErrorFriendshipIsUserByCode"); } } 
		public static string ErrorFriendshipUserIsMantelzorger { get{ return Strings.ReturnTxt ("ErrorFriendshipUserIsMantelzorger"); } } 
		public static string ErrorInvalidUser { get{ return Strings.ReturnTxt ("ErrorInvalidUser"); } } 
		public static string ErrorInvalidConfirmcode { get{ return Strings.ReturnTxt ("ErrorInvalidConfirmcode"); } } 
		public static string ErrorInvalidSubscriptionCode { get{ return Strings.ReturnTxt ("ErrorInvalidSubscriptionCode"); } } 
		public static string ErrorAnalyticsNotReady { get{ return Strings.ReturnTxt ("ErrorAnalyticsNotReady"); } } 
		public static string iOSVersionNotValidText { get{ return Strings.ReturnTxt ("iOSVersionNotValidText"); } } 
		public static string ScreenRequiresPatientTitle { get{ return Strings.ReturnTxt ("ScreenRequiresPatientTitle"); } } 
		public static string ScreenRequiresPatientMsg { get{ return Strings.ReturnTxt ("ScreenRequiresPatientMsg"); } } 
		public static string GeenRechtenVoorDezeFunctie { get{ return Strings.ReturnTxt ("GeenRechtenVoorDezeFunctie"); } } 
		public static string BusyAppointment { get{ return Strings.ReturnTxt ("BusyAppointment"); } } 
		public static string DailylogTitle { get{ return Strings.ReturnTxt ("DailylogTitle"); } } 
		public static string EditLogTitle { get{ return Strings.ReturnTxt ("EditLogTitle"); } } 
		public static string EditLogDescription { get{ return Strings.ReturnTxt ("EditLogDescription"); } } 
		public static string EditLogDateEntry { get{ return Strings.ReturnTxt ("EditLogDateEntry"); } } 
		public static string EditLogTextEntry { get{ return Strings.ReturnTxt ("EditLogTextEntry"); } } 
		public static string EditLogAddButton { get{ return Strings.ReturnTxt ("EditLogAddButton"); } } 
		public static string LogCategory { get{ return Strings.ReturnTxt ("LogCategory"); } } 
		public static string CategorieAlgemeen { get{ return Strings.ReturnTxt ("CategorieAlgemeen"); } } 
		public static string CategorieVoeding { get{ return Strings.ReturnTxt ("CategorieVoeding"); } } 
		public static string CategorieHygiene { get{ return Strings.ReturnTxt ("CategorieHygiene"); } } 
		/// <summary>
		/// The numbered category keys follow the same fallback as every other property. Without a
		/// file entry they render as "Categorie3" through "Categorie9".
		/// </summary>
		public static string Categorie3 { get{ return Strings.ReturnTxt ("Categorie3"); } } 
		public static string Categorie4 { get{ return Strings.ReturnTxt ("Categorie4"); } } 
		public static string Categorie5 { get{ return Strings.ReturnTxt ("Categorie5"); } } 
		public static string Categorie6 { get{ return Strings.ReturnTxt ("Categorie6"); } } 
		public static string Categorie7 { get{ return Strings.ReturnTxt ("Categorie7"); } } 
		public static string Categorie8 { get{ return Strings.ReturnTxt ("Categorie8"); } } 
		public static string Categorie9 { get{ return Strings.ReturnTxt ("Categorie9"); } } 
		public static string Morgen { get{ return Strings.ReturnTxt ("Morgen"); } } 
		public static string MijnProfiel { get{ return Strings.ReturnTxt ("MijnProfiel"); } } 
		public static string OverigProfiel { get{ return Strings.ReturnTxt ("OverigProfiel"); } } 
		public static string MijnKoppeling { get{ return Strings.ReturnTxt ("MijnKoppeling"); } } 
		public static string Screensaver { get{ return Strings.ReturnTxt ("Screensaver"); } } 
		public static string ScreensaverItemsTitle { get{ return Strings.ReturnTxt ("ScreensaverItemsTitle"); } } 
		public static string Geluiden { get{ return Strings.ReturnTxt ("Geluiden"); } } 
		public static string Functies { get{ return Strings.ReturnTxt ("Functies"); } } 
		public static string MijnPatient { get{ return Strings.ReturnTxt ("MijnPatient"); } } 
		public static string PatientFuncties { get{ return Strings.ReturnTxt ("PatientFuncties"); } } 
		public static string NightSetting { get{ return Strings.ReturnTxt ("NightSetting"); } } 
		public static string AlarmSounds { get{ return Strings.ReturnTxt ("AlarmSounds"); } } 
		public static string ContactSounds { get{ return Strings.ReturnTxt ("ContactSounds"); } } 
		public static string ChatSounds { get{ return Strings.ReturnTxt ("ChatSounds"); } } 
		public static string GameSounds { get{ return Strings.ReturnTxt ("GameSounds"); } } 
		public static string AutoNightMode { get{ return Strings.ReturnTxt ("AutoNightMode"); } } 
		public static string AutoNightModeDesc { get{ return Strings.ReturnTxt ("AutoNightModeDesc"); } } 
		public static string ToScreensaver { get{ return Strings.ReturnTxt ("ToScreensaver"); } } 
		public static string SettingFrom { get{ return Strings.ReturnTxt ("SettingFrom"); } } 
		public static string SettingTo { get{ return Strings.ReturnTxt ("SettingTo"); } } 
		public static string SwitchDateTime { get{ return Strings.ReturnTxt ("SwitchDateTime"); } } 
		public static string SwitchMoments { get{ return Strings.ReturnTxt ("SwitchMoments"); } } 
		public static string SwitchAppointments { get{ return Strings.ReturnTxt ("SwitchAppointments"); } } 
		public static string SwitchSpeech { get{ return Strings.ReturnTxt ("SwitchSpeech"); } } 
		public static string AlarmGeluid1 { get{ return Strings.ReturnTxt ("AlarmGeluid1"); } } 
		public static string AlarmGeluid2 { get{ return Strings.ReturnTxt ("AlarmGeluid2"); } } 
		public static string AlarmGeluid3 { get{ return Strings.ReturnTxt ("AlarmGeluid3"); } } 
		public static string AlarmGeluid4 { get{ return Strings.ReturnTxt ("AlarmGeluid4"); } } 
		public static string ContactGeluid1 { get{ return Strings.ReturnTxt ("ContactGeluid1"); } } 
		public static string ContactGeluid2 { get{ return Strings.ReturnTxt ("ContactGeluid2"); } } 
		public static string ContactGeluid3 { get{ return Strings.ReturnTxt ("ContactGeluid3"); } } 
		public static string ContactGeluid4 { get{ return Strings.ReturnTxt ("ContactGeluid4"); } } 
		public static string ChatGeluid1 { get{ return Strings.ReturnTxt ("ChatGeluid1"); } } 
		public static string ChatGeluid2 { get{ return Strings.ReturnTxt ("ChatGeluid2"); } } 
		public static string ChatGeluid3 { get{ return Strings.ReturnTxt ("ChatGeluid3"); } } 
		public static string ChatGeluid4 { get{ return Strings.ReturnTxt ("ChatGeluid4"); } } 
		public static string ScreensaverNooit { get{ return Strings.ReturnTxt ("ScreensaverNooit"); } } 
		public static string ScreensaverNa_5_min { get{ return Strings.ReturnTxt ("ScreensaverNa_5_min"); } } 
		public static string ScreensaverNa_30_min { get{ return Strings.ReturnTxt ("ScreensaverNa_30_min"); } } 
		public static string ScreensaverNa_1_uur { get{ return Strings.ReturnTxt ("ScreensaverNa_1_uur"); } } 
		public static string ProfilePhoto { get{ return Strings.ReturnTxt ("ProfilePhoto"); } } 
		public static string PatientRechten { get{ return Strings.ReturnTxt ("PatientRechten"); } } 
		public static string Gender { get{ return Strings.ReturnTxt ("Gender"); } } 
		public static string Man { get{ return Strings.ReturnTxt ("Man"); } } 
		public static string Vrouw { get{ return Strings.ReturnTxt ("Vrouw"); } } 
		public static string CouplingIncomplete { get{ return Strings.ReturnTxt ("CouplingIncomplete"); } } 
		public static string CouplingIncompletePatient { get{ return Strings.ReturnTxt ("CouplingIncompletePatient"); } } 
		public static string CouplingComplete { get{ return Strings.ReturnTxt ("CouplingComplete"); } } 
		public static string CouplingInvite { get{ return Strings.ReturnTxt ("CouplingInvite"); } } 
		public static string CouplingRequiresCaretaker { get{ return Strings.ReturnTxt ("CouplingRequiresCaretaker"); } } 
		public static string CouplingHasCaretaker { get{ return Strings.ReturnTxt ("CouplingHasCaretaker"); } } 
		public static string CouplingRequiresPatient { get{ return Strings.ReturnTxt ("CouplingRequiresPatient"); } } 
		public static string CouplingRequiresPatient2 { get{ return Strings.ReturnTxt ("CouplingRequiresPatient2"); } } 
		public static string RegCouplingRequiresPatient { get{ return Strings.ReturnTxt ("RegCouplingRequiresPatient"); } } 
		public static string CouplingHasPatient { get{ return Strings.ReturnTxt ("CouplingHasPatient"); } } 
		public static string AlertSoundOn { get{ return Strings.ReturnTxt ("AlertSoundOn"); } } 
		public static string AlertSoundOff { get{ return Strings.ReturnTxt ("AlertSoundOff"); } } 
		public static string NoNextAppointment { get{ return Strings.ReturnTxt ("NoNextAppointment"); } } 
		/// <summary>
		/// The upper-case keys are looked up with the same case-sensitive comparer. A file entry
		/// named "errorcode_not_found" would not match and the upper-case key itself would be
		/// returned.
		/// </summary>
		public static string ERRORCODE_NOT_FOUND { get{ return Strings.ReturnTxt ("ERRORCODE_NOT_FOUND"); } } 
		public static string ERRORCODE_DUPLICATE { get{ return Strings.ReturnTxt ("ERRORCODE_DUPLICATE"); } } 
		public static string ERRORCODE_IS_USER { get{ return Strings.ReturnTxt ("ERRORCODE_IS_USER"); } } 
		public static string HELP { get{ return Strings.ReturnTxt ("HELP"); } } 
		public static string KIOSK { get{ return Strings.ReturnTxt ("KIOSK"); } } 
		public static string DELETE { get{ return Strings.ReturnTxt ("DELETE"); } } 
		public static string CANCEL { get{ return Strings.ReturnTxt ("CANCEL"); } } 
		public static string NEXT { get{ return Strings.ReturnTxt ("NEXT"); } } 
		public static string PREVIOUS { get{ return Strings.ReturnTxt ("PREVIOUS"); } } 
		public static string FOTO { get{ return Strings.ReturnTxt ("FOTO"); } } 
		public static string OK { get{ return Strings.ReturnTxt ("OK"); } } 
		public static string CONNECT { get{ return Strings.ReturnTxt ("CONNECT"); } } 
		public static string SUCCESS_TITLE { get{ return Strings.ReturnTxt ("SUCCESS_TITLE"); } } 
		public static string SUBSCRIPTION { get{ return Strings.ReturnTxt ("SUBSCRIPTION"); } } 
		public static string SUBSCRIPTION_SUCCESS { get{ return Strings.ReturnTxt ("SUBSCRIPTION_SUCCESS"); } } 
		public static string DoSubscribeForFeatures { get{ return Strings.ReturnTxt ("DoSubscribeForFeatures"); } } 
		public static string DoSubscriptionInValid { get{ return Strings.ReturnTxt ("DoSubscriptionInValid"); } } 
		public static string SubscriptionValid { get{ return Strings.ReturnTxt ("SubscriptionValid"); } } 
		public static string AGENDA_TIMEFROM { get{ return Strings.ReturnTxt ("AGENDA_TIMEFROM"); } } 
		public static string AGENDA_TIMETO { get{ return Strings.ReturnTxt ("AGENDA_TIMETO"); } } 
		public static string AGENDA_REPEATTYPE { get{ return Strings.ReturnTxt ("AGENDA_REPEATTYPE"); } } 
		public static string AGENDA_STARTDATE { get{ return Strings.ReturnTxt ("AGENDA_STARTDATE"); } } 
		public static string AGENDA_ENDDATE { get{ return Strings.ReturnTxt ("AGENDA_ENDDATE"); } } 
		public static string TRepeatType_Alleen_deze_datum { get{ return Strings.ReturnTxt ("TRepeatType_Alleen_deze_datum"); } } 
		public static string TRepeatType_Dagelijks_herhalen { get{ return Strings.ReturnTxt ("TRepeatType_Dagelijks_herhalen"); } } 
		public static string TRepeatType_Wekelijks_herhalen { get{ return Strings.ReturnTxt ("TRepeatType_Wekelijks_herhalen"); } } 
		public static string TRepeatType_Twee_wekelijks_herhalen { get{ return Strings.ReturnTxt ("TRepeatType_Twee_wekelijks_herhalen"); } } 
		public static string TRepeatType_Maandelijks_herhalen { get{ return Strings.ReturnTxt ("TRepeatType_Maandelijks_herhalen"); } } 
		public static string TRepeatType_Jaarlijks_herhalen { get{ return Strings.ReturnTxt ("TRepeatType_Jaarlijks_herhalen"); } } 
		public static string ALERT_NO { get{ return Strings.ReturnTxt ("ALERT_NO"); } } 
		public static string ALERT_YES { get{ return Strings.ReturnTxt ("ALERT_YES"); } } 
		public static string REGISTER_EMAIL { get{ return Strings.ReturnTxt ("REGISTER_EMAIL"); } } 
		public static string EULA_OKBTN { get{ return Strings.ReturnTxt ("EULA_OKBTN"); } } 
		public static string MIJNDAGMENU_AGENDA { get{ return Strings.ReturnTxt ("MIJNDAGMENU_AGENDA"); } } 
		public static string MIJNDAGMENU_PLAY { get{ return Strings.ReturnTxt ("MIJNDAGMENU_PLAY"); } } 
		public static string AlarmTijd { get{ return Strings.ReturnTxt ("AlarmTijd"); } } 
		public static string AddActivity { get{ return Strings.ReturnTxt ("AddActivity"); } } 
		public static string ChatTitle { get{ return Strings.ReturnTxt ("ChatTitle"); } } 
		public static string ContactsOf { get{ return Strings.ReturnTxt ("ContactsOf"); } } 
		public static string LogbookOf { get{ return Strings.ReturnTxt ("LogbookOf"); } } 
		public static string VideochatWith { get{ return Strings.ReturnTxt ("VideochatWith"); } } 
		public static string PolygoonJournaal { get{ return Strings.ReturnTxt ("PolygoonJournaal"); } } 
		public static string MomentsOf { get{ return Strings.ReturnTxt ("MomentsOf"); } } 
		public static string NewMoment { get{ return Strings.ReturnTxt ("NewMoment"); } } 
		public static string NewAlbum { get{ return Strings.ReturnTxt ("NewAlbum"); } } 
		public static string EditMoment { get{ return Strings.ReturnTxt ("EditMoment"); } } 
		public static string PhotoConfirmDelete { get{ return Strings.ReturnTxt ("PhotoConfirmDelete"); } } 
		public static string MomentQuote { get{ return Strings.ReturnTxt ("MomentQuote"); } } 
		public static string EmptyMomentTitleAlert { get{ return Strings.ReturnTxt ("EmptyMomentTitleAlert"); } } 
		public static string EmptyMomentAlert { get{ return Strings.ReturnTxt ("EmptyMomentAlert"); } } 
		public static string EmptyMoment { get{ return Strings.ReturnTxt ("EmptyMoment"); } } 
		public static string EmptyMomentSave { get{ return Strings.ReturnTxt ("EmptyMomentSave"); } } 
		public static string EmptyMomentSaveAlert { get{ return Strings.ReturnTxt ("EmptyMomentSaveAlert"); } } 
		public static string EditMomentsCancelled { get{ return Strings.ReturnTxt ("EditMomentsCancelled"); } } 
		public static string SettingsSavedMsg { get{ return Strings.ReturnTxt ("SettingsSavedMsg"); } } 
		/// <summary>
		/// The value comes back raw, exactly as the language file stores it. Substituting any
		/// counters into this text is left to the caller.
		/// </summary>
		public static string MomentXVanY { get{ return Strings.ReturnTxt ("MomentXVanY"); } } 
		public static string InternetSearch { get{ return Strings.ReturnTxt ("InternetSearch"); } } 
		public static string InternetRequired { get{ return Strings.ReturnTxt ("InternetRequired"); } } 
		public static string Polygoon { get{ return Strings.ReturnTxt ("Polygoon"); } } 
		public static string Journaal { get{ return Strings.ReturnTxt ("Journaal"); } } 
		public static string Uw { get{ return Strings.ReturnTxt ("Uw"); } } 
		public static string Momenten { get{ return Strings.ReturnTxt ("Momenten"); } } 
		public static string Synchronize { get{ return Strings.ReturnTxt ("Synchronize"); } } 
		public static string VideoCallAlreadyAnswered { get{ return Strings.ReturnTxt ("VideoCallAlreadyAnswered"); } } 
		public static string VideoCallAlreadyRejected { get{ return Strings.ReturnTxt ("VideoCallAlreadyRejected"); } } 
		public static string VideochatConnectionLost { get{ return Strings.ReturnTxt ("VideochatConnectionLost"); } } 
		public static string VideoCallNow { get{ return Strings.ReturnTxt ("VideoCallNow"); } } 
		public static string ChatNow { get{ return Strings.ReturnTxt ("ChatNow"); } } 
		public static string MomentsUpdated { get{ return Strings.ReturnTxt ("MomentsUpdated"); } } 
		public static string Koppelingen { get{ return Strings.ReturnTxt ("Koppelingen"); } } 
		public static string ErrorBatteryLevel { get{ return Strings.ReturnTxt ("ErrorBatteryLevel"); } } 
		public static string SetTaskFiler { get{ return Strings.ReturnTxt ("SetTaskFiler"); } } 
		public static string DontAsk { get{ return Strings.ReturnTxt ("DontAsk"); } } 
		public static string AskLater { get{ return Strings.ReturnTxt ("AskLater"); } } 
		public static string NotParticipating { get{ return Strings.ReturnTxt ("NotParticipating"); } } 
		public static string Participating { get{ return Strings.ReturnTxt ("Participating"); } } 
		public static string SignOffOneTasks { get{ return Strings.ReturnTxt ("SignOffOneTasks"); } } 
		public static string SubResearch { get{ return Strings.ReturnTxt ("SubResearch"); } } 
		public static string TaskMissed { get{ return Strings.ReturnTxt ("TaskMissed"); } } 
		public static string WMCancel { get{ return Strings.ReturnTxt ("WMCancel"); } } 
		public static string WMSubmit { get{ return Strings.ReturnTxt ("WMSubmit"); } } 
		public static string WMTitle { get{ return Strings.ReturnTxt ("WMTitle"); } } 
		public static string WMCancelConfirm { get{ return Strings.ReturnTxt ("WMCancelConfirm"); } } 
		public static string WMSentCompleted { get{ return Strings.ReturnTxt ("WMSentCompleted"); } } 
		public static string WMHeaderTitle { get{ return Strings.ReturnTxt ("WMHeaderTitle"); } } 
		public static string WMVerlopen { get{ return Strings.ReturnTxt ("WMVerlopen"); } } 
		public static string WMCompleted { get{ return Strings.ReturnTxt ("WMCompleted"); } } 
		public static string WMFailed { get{ return Strings.ReturnTxt ("WMFailed"); } } 
		public static string WMMissed { get{ return Strings.ReturnTxt ("WMMissed"); } } 
		public static string WMExcluded { get{ return Strings.ReturnTxt ("WMExcluded"); } } 
		public static string WMNewMsg { get{ return Strings.ReturnTxt ("WMNewMsg"); } } 
		public static string NewWMActivities { get{ return Strings.ReturnTxt ("NewWMActivities"); } } 
		public static string WMAskToSkipResearch { get{ return Strings.ReturnTxt ("WMAskToSkipResearch"); } } 
		public static string WMConfirmDelete { get{ return Strings.ReturnTxt ("WMConfirmDelete"); } } 
		public static string WMConfirmDeleteAll { get{ return Strings.ReturnTxt ("WMConfirmDeleteAll"); } } 
		public static string WMInWait { get{ return Strings.ReturnTxt ("WMInWait"); } } 
		public static string WMBack { get{ return Strings.ReturnTxt ("WMBack"); } } 
		public static string WMDeleteAll { get{ return Strings.ReturnTxt ("WMDeleteAll"); } } 
		public static string WMExit { get{ return Strings.ReturnTxt ("WMExit"); } } 
		public static string WMTimeRemain { get{ return Strings.ReturnTxt ("WMTimeRemain"); } } 
		public static string WMTimeRemainShort { get{ return Strings.ReturnTxt ("WMTimeRemainShort"); } } 
		public static string UitlegOnderzoek { get{ return Strings.ReturnTxt ("UitlegOnderzoek"); } } 
		public static string WMRequestInvites { get{ return Strings.ReturnTxt ("WMRequestInvites"); } } 
		public static string WMRequestNoInvites { get{ return Strings.ReturnTxt ("WMRequestNoInvites"); } } 
		public static string WMDummy { get{ return Strings.ReturnTxt ("WMDummy"); } } 
		public static string WMNew { get{ return Strings.ReturnTxt ("WMNew"); } } 
		public static string WMCompletedMsg { get{ return Strings.ReturnTxt ("WMCompletedMsg"); } } 
		public static string WMNoNewInvites { get{ return Strings.ReturnTxt ("WMNoNewInvites"); } } 
		public static string WMExpiredMsg { get{ return Strings.ReturnTxt ("WMExpiredMsg"); } } 
		public static string WMCancelledMsg { get{ return Strings.ReturnTxt ("WMCancelledMsg"); } } 
		public static string WMNoInvitesMsg { get{ return Strings.ReturnTxt ("WMNoInvitesMsg"); } } 
		public static string SubscriptionExplanation { get{ return Strings.ReturnTxt ("SubscriptionExplanation"); } } 
		public static string IAPConfirmPurchase { get{ return Strings.ReturnTxt ("IAPConfirmPurchase"); } } 
		public static string IAPRestorePurchases { get{ return Strings.ReturnTxt ("IAPRestorePurchases"); } } 
		public static string IAPPurchaseFailed { get{ return Strings.ReturnTxt ("IAPPurchaseFailed"); } } 
		public static string IAPPurchaseCancelled { get{ return Strings.ReturnTxt ("IAPPurchaseCancelled"); } } 
		public static string ServerError { get{ return Strings.ReturnTxt ("ServerError"); } } 
		public static string IAPProductNotFound { get{ return Strings.ReturnTxt ("IAPProductNotFound"); } } 
		public static string WarningCouplingCaretakerNeeded { get{ return Strings.ReturnTxt ("WarningCouplingCaretakerNeeded"); } } 
		public static string WarningCouplingCaretakerNeededContacts { get{ return Strings.ReturnTxt ("WarningCouplingCaretakerNeededContacts"); } } 
		public static string WarningCouplingPatientNeeded { get{ return Strings.ReturnTxt ("WarningCouplingPatientNeeded"); } } 
		public static string MyAppointments { get{ return Strings.ReturnTxt ("MyAppointments"); } } 
		public static string ChangeDuration { get{ return Strings.ReturnTxt ("ChangeDuration"); } } 
		public static string RegisterPatientDesc { get{ return Strings.ReturnTxt ("RegisterPatientDesc"); } } 
		public static string RegisterCarereceiver { get{ return Strings.ReturnTxt ("RegisterCarereceiver"); } } 
		public static string ErrorZorgontvangerEmailBekendOpDeServer { get{ return Strings.ReturnTxt ("ErrorZorgontvangerEmailBekendOpDeServer"); } } 
		public static string RegisterPatientSuccess { get{ return Strings.ReturnTxt ("RegisterPatientSuccess"); } } 
		public static string CongratTitle { get{ return Strings.ReturnTxt ("CongratTitle"); } } 
		public static string CongratSubtitle { get{ return Strings.ReturnTxt ("CongratSubtitle"); } } 
		public static string CongratDesc { get{ return Strings.ReturnTxt ("CongratDesc"); } } 
		public static string CongratContinue { get{ return Strings.ReturnTxt ("CongratContinue"); } } 
		public static string CongratNew { get{ return Strings.ReturnTxt ("CongratNew"); } } 
		public static string WelcomeTitle { get{ return Strings.ReturnTxt ("WelcomeTitle"); } } 
		public static string WelcomeSubtitle { get{ return Strings.ReturnTxt ("WelcomeSubtitle"); } } 
		public static string WelcomeDesc { get{ return Strings.ReturnTxt ("WelcomeDesc"); } } 
		public static string WelcomeContinue { get{ return Strings.ReturnTxt ("WelcomeContinue"); } } 
		public static string WelcomeNew { get{ return Strings.ReturnTxt ("WelcomeNew"); } } 
		public static string WelcomeJoin { get{ return Strings.ReturnTxt ("WelcomeJoin"); } } 
		public static string ZorgInviteHeader { get{ return Strings.ReturnTxt ("ZorgInviteHeader"); } } 
		public static string ZorgInviteTitle { get{ return Strings.ReturnTxt ("ZorgInviteTitle"); } } 
		public static string ZorgInviteDesc { get{ return Strings.ReturnTxt ("ZorgInviteDesc"); } } 
		public static string ZorgInviteField { get{ return Strings.ReturnTxt ("ZorgInviteField"); } } 
		public static string ZorgInviteConfirm { get{ return Strings.ReturnTxt ("ZorgInviteConfirm"); } } 
		public static string ZorgInviteTipTitle { get{ return Strings.ReturnTxt ("ZorgInviteTipTitle"); } } 
		public static string ZorgInviteTipDesc { get{ return Strings.ReturnTxt ("ZorgInviteTipDesc"); } } 
		public static string ZorgRegisterHeader { get{ return Strings.ReturnTxt ("ZorgRegisterHeader"); } } 
		public static string ZorgRegisterTitle1 { get{ return Strings.ReturnTxt ("ZorgRegisterTitle1"); } } 
		public static string ZorgRegisterTitle2 { get{ return Strings.ReturnTxt ("ZorgRegisterTitle2"); } } 
		public static string ZorgRegisterDesc { get{ return Strings.ReturnTxt ("ZorgRegisterDesc"); } } 
		public static string ZorgRegisterField { get{ return Strings.ReturnTxt ("ZorgRegisterField"); } } 
		public static string ZorgRegisterConfirm { get{ return Strings.ReturnTxt ("ZorgRegisterConfirm"); } } 
		public static string ZorgFirstname { get{ return Strings.ReturnTxt ("ZorgFirstname"); } } 
		public static string ZorgLastname { get{ return Strings.ReturnTxt ("ZorgLastname"); } } 
		public static string ZorgEmailAddres { get{ return Strings.ReturnTxt ("ZorgEmailAddres"); } } 
		public static string ZorgPassword { get{ return Strings.ReturnTxt ("ZorgPassword"); } } 
		public static string ZorgPasswordVerify { get{ return Strings.ReturnTxt ("ZorgPasswordVerify"); } } 
		public static string ZorgDelete { get{ return Strings.ReturnTxt ("ZorgDelete"); } } 

		/// <summary>
		/// The properties after this point follow the same single-lookup pattern. A new text needs
		/// only a property here and a matching Name in each embedded language file; nothing else in
		/// this class has to change.
		/// </summary>
		public static string Rechten { get{ return Strings.ReturnTxt ("Rechten"); } } 
		public static string RechtenDesc { get{ return Strings.ReturnTxt ("RechtenDesc"); } }
		public static string LoginAsUserTitle { get{ return Strings.ReturnTxt ("LoginAsUserTitle"); } }
		public static string LoginAsUserDesc { get{ return Strings.ReturnTxt ("LoginAsUserDesc"); } }
		public static string LoginAsUserBtn { get{ return Strings.ReturnTxt ("LoginAsUserBtn"); } }

		public static string DeleteUserTitle { get{ return Strings.ReturnTxt ("DeleteUserTitle"); } }
		public static string DeleteUserDesc { get{ return Strings.ReturnTxt ("DeleteUserDesc"); } }
		public static string AfmeldenDesc { get{ return Strings.ReturnTxt ("AfmeldenDesc"); } }

		public static string PushRequired { get{ return Strings.ReturnTxt ("PushRequired"); } } 

		public static string Mijnzorgcirkel { get{ return Strings.ReturnTxt ("Mijnzorgcirkel"); } } 
		public static string MijnZorgcirkels { get{ return Strings.ReturnTxt ("MijnZorgcirkels"); } } 

		public static string ProefZorgDisclaimer { get{ return Strings.ReturnTxt ("ProefZorgDisclaimer"); } } 
		public static string MomentDisclaimer { get{ return Strings.ReturnTxt ("MomentDisclaimer"); } } 
		public static string ProefZorgontvangerName { get{ return Strings.ReturnTxt ("ProefZorgontvangerName"); } } 
		public static string AppointmentDisclaimer { get{ return Strings.ReturnTxt ("AppointmentDisclaimer"); } } 
		public static string LogDisclaimer { get{ return Strings.ReturnTxt ("LogDisclaimer"); } } 
		/// <summary>
		/// This is the last fixed key. Every property above depends on _LookUp, declared further
		/// down. That field is static and initialized in its declaration, so it already exists when
		/// any of these getters first runs.
		/// </summary>
		public static string CreateNew { get{ return Strings.ReturnTxt ("CreateNew"); } } 

		#endregion
		#region Abstract Drawables

		/// <summary>
		/// Gets the string for the current packaged language
		/// </summary>
		/// <returns>The return get.</returns>
		/// <param name="pKey">P key.</param>
		public static string Get(string pKey)
		{
			// This guard is needed because Dictionary.ContainsKey throws ArgumentNullException for
			// a null key. A null or empty key is instead handed straight back: null yields null
			// and "" yields "". ReturnTxt below has no such guard, and the properties above only
			// ever pass it non-empty literal keys.
			if (string.IsNullOrEmpty(pKey)){
				return pKey;
			}
			else if (_LookUp.ContainsKey(pKey)) {
				// A key present in the table returns its stored value, which may itself be null or
				// empty if the language file stored it that way.
				return _LookUp [pKey];
			} else {
				// An unknown key is echoed back unchanged, for example Get("Foo") returns "Foo".
				// The result is never null unless the key was null.
				return pKey;
			}
		}

		/// <summary>
		/// Loads a complete package of languauge items for app language support.
		/// </summary>
		/// <param name="pLangCode">P lang code.</param>
		public void Load(string pLangCode = "en")
		{
			// Everything in Load is wrapped so that no exception reaches the caller. Failures only
			// show up in the console output and leave the table as it was at the point of failure.
			try {
				// The language code is lowercased to build the file name, so "NL" and "nl" both
				// produce "language_nl.xml". A null pLangCode throws NullReferenceException here;
				// the catch below logs it and Load returns without any change.
				string sFileName = "language_" + pLangCode.ToLower () + ".xml";
				// This path in the app's personal folder is only used in the branch where no
				// embedded resource is found. Loading never reads it back.
				string sFilePath = Path.Combine (System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal), sFileName);

				// RxUtils.GetResourceStream receives the file name together with the "HTML/"
				// prefix. A null result is taken to mean this language has no packaged resource.
				Stream sFileResource = RxUtils.GetResourceStream(sFileName, "HTML/");

				if (sFileResource == null) {
					// No embedded Resource exists for this language file. Write a blank Language xml file to the
					// personal folder of the app.
					System.Xml.Serialization.XmlSerializer writer = new System.Xml.Serialization.XmlSerializer(typeof(LangTextContainer));
					// StreamWriter creates or overwrites the file at sFilePath, so an earlier copy
					// of this language file in the personal folder is replaced.
					TextWriter file = new StreamWriter(sFilePath);
					// What gets written is the instance's current container: the one set up by the
					// constructor, or the one left by an earlier successful Load. The lookup table
					// is not touched in this branch, so texts from any earlier language stay in
					// effect.
					writer.Serialize(file, _LanguageTexts);
					file.Close();

				} else {
					// The using block disposes the reader and, with it, the resource stream
					// obtained above once deserialization and copying finish.
					using (System.IO.StreamReader sTextStream = new System.IO.StreamReader (sFileResource)) {
						System.Xml.Serialization.XmlSerializer reader = new System.Xml.Serialization.XmlSerializer (typeof(LangTextContainer));
						// The deserialized container replaces the instance's previous one. From
						// here on it is also what the missing-resource branch would serialize on a
						// later call.
						_LanguageTexts = (LangTextContainer)reader.Deserialize (sTextStream);
						// The table is cleared before refilling so that keys present only in the
						// previous language do not linger. This also removes every entry added
						// through AddKey. If an exception occurs after this line, the table is
						// left empty or partly filled.
						_LookUp.Clear ();
						foreach (LangTextPair s in _LanguageTexts.Wordlists) {
							// Indexer assignment is used instead of Add, so a duplicate Name keeps
							// the last value in file order rather than throwing. A pair with a
							// null Name throws here; the catch below logs it, and only the pairs
							// copied before it remain.
							_LookUp [s.Name] = s.Value;
						}
					}
				}
			} catch (Exception e) {
				// Every exception type is caught and printed to the console, including XML format
				// errors from Deserialize and I/O errors from writing the file. Load gives callers
				// no return value or exception to detect failure.
				Console.WriteLine ("Exception :" + e.ToString());
			}
		}
		/// <summary>
		/// The static table that every lookup in this class reads and that Load, AddKey and the
		/// constructor write to. It is initialized at its declaration and never reassigned in this
		/// class, so it is shared by every instance.
		/// </summary>
		private static Dictionary<string, string> _LookUp = new Dictionary<string, string>();

		/// <summary>
		/// Backing field for Instance; stays null until Instance is first read.
		/// </summary>
		private static Strings instance;

		public static Strings Instance
		{
			// The instance is created lazily on the first read and reused afterwards. Because the
			// constructor clears _LookUp, this first read must come before Load or any AddKey
			// call, or their entries are wiped.
			get {
				if(instance == null)
				{
					instance = new Strings ();
				}
				return instance;

			}
		}

		/// <summary>
		/// Each instance starts with its own new container. Load replaces it with the deserialized
		/// one, and the missing-resource branch of Load serializes it to disk.
		/// </summary>
		private LangTextContainer _LanguageTexts = new LangTextContainer();

		public Strings()
		{
			if (_LanguageTexts == null) {
				_LanguageTexts = new LangTextContainer ();
			}

			// Makes sure Wordlists is a list before the loop below enumerates it. Enumerating a
			// null list would throw NullReferenceException inside the constructor.
			if (_LanguageTexts.Wordlists == null) {
				_LanguageTexts.Wordlists = new List<LangTextPair> ();
			}

			// Clear lookup table
			_LookUp.Clear();
			// The shared table is cleared and refilled from this new instance's container.
			// Constructing any Strings, not only through Instance, therefore discards texts stored
			// by Load or AddKey; only the pairs of the fresh container remain.
			foreach( LangTextPair s in _LanguageTexts.Wordlists)
			{
				// The indexer overwrites on a duplicate Name here too, so the last pair in the
				// list wins.
				_LookUp[s.Name] = s.Value;
			}
		}

		#endregion

		#region TextFormatter

		/// <summary>
		/// Set to true when ConvertToFormatText starts and reset to false only on its two paths
		/// that return false. After a successful conversion it stays true.
		/// </summary>
		private static bool isConverting = false;

		public static bool ConvertToFormatText(Label pLabel, Color pLinkColor)
		{
			// The flag is raised before any checks, so it is set even when the label turns out to
			// be null or empty.
			isConverting = true;
			// A null label or empty text skips all processing and returns false at the end,
			// leaving the label unchanged.
			if (pLabel != null && !string.IsNullOrEmpty (pLabel.Text)) {
				string sText = pLabel.Text;
				// Both marker styles are normalised to tags first, so "#a#x#!a#" and "<a>x</a>"
				// are treated identically. The closing markers "#!a#" and "#!b#" do not overlap
				// the opening ones, so the order of the replacements does not matter.
				sText = sText.Replace ("#a#", "<a>").Replace ("#b#", "<b>").Replace ("#!a#","</a>").Replace("#!b#","</b>");

				// no links or bold words, stop
				if (!sText.Contains ("<a>") && !sText.Contains ("<b>") && !sText.Contains ("</a>") && !sText.Contains ("</b>")) {
					isConverting = false;
					return false;
				}

				// The label's current font size is copied into every span built below, so all
				// spans share one size whatever tags they carry.
				double sFontSize = pLabel.FontSize;
				Color sTextColor = pLabel.TextColor;

				sTextColor.AddLuminosity (-0.05);

				// Parse all portions, storing fonts, colors and text
				List<String> fonts = new List<string> ();
				List<Color> color = new List<Xamarin.Forms.Color> ();

				fonts.Add (pLabel.FontFamily);
				color.Add (pLabel.TextColor);

				// Spans collect here in reading order, and the whole collection replaces the
				// label's formatted text at the end.
				FormattedString chunks = new FormattedString ();

				// Each pass consumes the text up to and including the earliest tag, or the whole
				// remainder when no tag is left. This makes sText shorter on every iteration, so
				// the loop always ends.
				while (!string.IsNullOrEmpty (sText)) {

					// Only the first occurrence of each of the four tags is needed, because the
					// earliest of them decides what the next chunk of text is.
					int indA = sText.IndexOf ("<a>");
					int indAend = sText.IndexOf ("</a>");
					int indB = sText.IndexOf ("<b>");
					int indBend = sText.IndexOf ("</b>");

					// With no tags left, the remaining text becomes one span in the current style
					// and the loop stops.
					if (indA < 0 && indAend < 0 && indB < 0 && indBend < 0) {
						chunks.Spans.Add (new Span () { Text = sText, ForegroundColor = color [0], FontFamily = fonts [0], FontSize = sFontSize});
						// no other settings, all text completed
						sText = "";
						break;
					} else if (indA < 0) {
						// A missing tag gets a position far past the end of the text so that it
						// can never be the minimum below. For a 20-character remainder with no
						// "<a>", indA becomes 2000.
						indA = sText.Length * 100;
					}
					if (indAend < 0) {
						indAend = sText.Length * 100;
					}
					if (indB < 0) {
						indB = sText.Length * 100;
					}
					if (indBend < 0) {
						indBend = sText.Length * 100;
					}

					// split existing text on action
					int minIndex = Math.Min (indA, Math.Min (indAend, Math.Min (indB, indBend)));
					// Everything in front of the tag is taken as one chunk. It is empty when the
					// tag sits at the very start, for example right after another tag.
					string push = sText.Substring (0, minIndex);
					// Opening tags are three characters and closing tags four. The tag is cut away
					// together with the text in front of it, so the next pass starts just after
					// it.
					if (minIndex == indA || minIndex == indB) {
						sText = sText.Remove (0, minIndex + 3);
					} else {
						sText = sText.Remove (0, minIndex + 4);
					}

					// Add pushed text to output list.
					if (!string.IsNullOrEmpty (push)) {
						chunks.Spans.Add (new Span () { Text = push, ForegroundColor = color [0], FontFamily = fonts [0], FontSize = sFontSize });
					}

					// inserting new color or font in front
					if (minIndex == indA) {
						color.Insert (0, pLinkColor);
					} else if (minIndex == indB) {
						// A bold tag pushes the font name from RxFonts.FontnameThick. Color and
						// font have separate stacks, so "<a><b>x</a></b>" still gives x the link
						// color and the thick font even though the tags cross.
						fonts.Insert (0, RxFonts.FontnameThick);
					} else if (minIndex == indAend) {
						// A stray closing tag with nothing open to close is dropped silently; the
						// base color at the bottom of the stack stays in place.
						if (color.Count > 1) {
							color.RemoveAt (0);
						}
					} else {
						// The same guard for "</b>" keeps the label's own font family as the last
						// entry. Unclosed opening tags simply stay in effect up to the end of the
						// text.
						if (fonts.Count > 1) {
							fonts.RemoveAt (0);
						}
					}
				}

				// An empty span is added after all the text in the style active at the end, so the
				// displayed text itself is unchanged.
				chunks.Spans.Add (new Span () { Text = "", ForegroundColor = color [0], FontFamily = fonts [0], FontSize = sFontSize});

				// The label's Text property is not changed here; only FormattedText is replaced
				// with the new spans.
				pLabel.FormattedText = chunks;
				return true;
			}
			isConverting = false;
			return false;

		}
		/// <summary>
		/// Reverses the markup in text form: both marker styles are removed so the label shows
		/// plain text. For example "Press #b#OK#!b# now" becomes "Press OK now".
		/// </summary>
		public static void CleanFormatText(Label pLabel)
		{
			if (pLabel != null && !string.IsNullOrEmpty (pLabel.Text)) {
				string sText = pLabel.Text;
				// Markers are first normalised to tags, exactly as in ConvertToFormatText, so only
				// one set of tags has to be removed on the next line.
				sText = sText.Replace ("#a#", "<a>").Replace ("#b#", "<b>").Replace ("#!a#","</a>").Replace("#!b#","</b>");
                sText = sText.Replace("<a>", "").Replace("<b>", "").Replace("</a>", "").Replace("</b>", "");
                // FormattedText is cleared before Text is set, so spans produced by
                // ConvertToFormatText no longer apply and the label uses the stripped string.
                pLabel.FormattedText = null;
                pLabel.Text = sText;
			}
		}

		// With a slightly darker label color for links
		public static bool ConvertToFormatText(Label pLabel)
		{
			// The link color is the label's text color with luminosity lowered by 0.05.
			// AddLuminosity returns a new Color and leaves the label's own color as it was. pLabel
			// must not be null here, because TextColor is read before the other overload's null
			// check runs.
			return ConvertToFormatText(pLabel, pLabel.TextColor.AddLuminosity(-0.05));
		}

		// Between keys!
		public static string GetWord(string pText, string pKeyStart, string pKeyEnd)
		{
			// Only the first occurrence of pKeyStart counts. The end key is searched only after
			// the whole start key, so a start and end key that share characters cannot match the
			// same spot.
			int indA = pText.IndexOf (pKeyStart);
			// When the start key is missing, the end search is skipped entirely and the end index
			// is set to -1.
			int indAend = indA < 0 ? -1 : pText.IndexOf (pKeyEnd, indA + pKeyStart.Length);
			// Returns null, not an empty string, when either key is missing. An end key that
			// occurs only before the start key also counts as missing.
			if (indA < 0 || indAend < 0) {
				return null;
			}
			// Worked example: GetWord("x[ab]y", "[", "]"). Here indA=1 and indAend=4, so
			// Substring(2, 4-1-1=2) returns "ab". Keys right next to each other, as in "[]", give
			// an empty string rather than null.
			return pText.Substring (indA + pKeyStart.Length, indAend - indA - pKeyStart.Length);
		}
		#endregion

		public static string ReturnTxt(string pKey)
		{
			// The same fallback as Get but without the null guard, so ReturnTxt(null) throws
			// ArgumentNullException from ContainsKey. Every property in this class passes a
			// literal key, so that case cannot come from them.
			if (!_LookUp.ContainsKey (pKey)) {
				// An unknown key comes back as itself, so untranslated texts appear on screen
				// under their key names instead of as blanks.
				return pKey;
			} else {
				return _LookUp [pKey];
			}
		}

		public static void AddKey(string pKey, string pValue)
		{
			// The field is assigned at its declaration and never set to null in this class, so
			// this check passes. The indexer overwrites any existing value for the key. Entries
			// added here last only until the next successful Load or the next construction of a
			// Strings instance, because both clear the table.
			if (_LookUp != null) {
				_LookUp [pKey] = pValue;
			}
		}

	}
}
#pragma warning restore 1591

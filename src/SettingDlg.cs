/*
 * Drives a settings dialog with tabbed sub-pages, toggles for sound and display options, and
 * pickers for interface language and translation language. On show, it syncs toggles from stored
 * settings and shows or hides menu buttons by package build. It also builds one toggle per
 * available locale and opens the menu page (index 2). Public handlers bound to buttons and toggles
 * then switch pages, open popups, send server requests, or write settings, with some changes
 * confirmed and followed by a game restart. OnOpen subscribes a once-per-second clock update and
 * OnClose unsubscribes it, releases the icon textures and destroys the generated locale toggles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuadaNo;
using UI;

public class SettingDlg : UI.Dialog {

	/// <summary>
	/// Analytics payload entry serialised by Utils.Object2Json; the key defaults to "loading_step"
	/// unless a caller overrides it, as OnViewRecommand does with "level".
	/// </summary>
	public class BIStep
	{
		public string value;
		public string key = "loading_step";
	}

	/// <summary>
	/// Analytics payload with three optional slots; slots left unset stay null in the object passed
	/// to the serialiser, as in OnViewMoreGame where all three are unset.
	/// </summary>
	public class BIDataFormat
	{
		public BIStep d_c1;
		public BIStep d_c2;
		public BIStep d_c3;
	}

	/// <summary>
	/// Show-time parameter; OnShow copies its flag only when the parameter passed in is of this
	/// type, otherwise the previous value is kept.
	/// </summary>
	public class Parameter : UI.Dialog.DialogParameter 
	{
		public bool iOSExchangeSwitch;
	}

	/// <summary>
	/// Toggles named "Off" are shown inverted from the stored flag, so a checked toggle means the
	/// feature is on; prioritySelectionOff is the exception and mirrors its flag directly.
	/// </summary>
	public UIToggle musicOff;
	public UIToggle sfxOff;
	public UIToggle environmentOff;
	public UIToggle equipmentOn;
	public UIToggle daltonOff;
	public UIToggle prioritySelectionOff;

	public GameObject tabSettingContent;
	public GameObject tabAccountContent;
	public GameObject tabSettingMenuContent;
	public GameObject tabContactUsContent;
	public GameObject tabLanguageContent;

	public UIButton backBt;


	public UITexture settingIcon;
	public UITexture accountIcon;
	public UITexture helpIcon;
  	public UITexture strategyIcon;
	public UITexture moreGameIcon;
	public UITexture newsIcon;
  	public UITexture notificationIcon;
	public UITexture languageIcon;
	public UITexture giftExchangeIcon;
	public UITexture termsOfServiceIcon;
	public UITexture privacyIcon;
	public UITexture restoreIcon;
	public UITexture logoutIcon;
	public UITexture verficationIcon;
	public UITexture helpShiftIcon;
	public UITexture recommandIcon;

	public UIScrollView scrollView;
	public UIGrid buttonsGrid;
	public GameObject moreGameBt;
	public GameObject recommandBt;
	public GameObject verificationBt;
	public GameObject helpShiftBt;

	// Language
	public GameObject languageTemplate;
	public UIGrid languageGrid;
	/// <summary>
	/// Generated toggles, one per entry of Language.Instance.Localization and in the same order, so
	/// a toggle index equals the locale's list index.
	/// </summary>
	private List<UIToggle> languageToggles = new List<UIToggle>();
	public GameObject translatorTemplate;
	public UIGrid translatorGrid;
	private List<UIToggle> translatorToggles = new List<UIToggle>();
	public UITable languageTable;
	public UIScrollView languageScrollView;

	public UILabel time;

	/// <summary>
	/// Current page: 0 settings, 1 account, 2 menu, 3 contact us, 4 language; -1 before first show
	/// so the first assignment always triggers ChangeView.
	/// </summary>
	private int _selectedIndex = -1;
	private bool _iOSExchangeSwitch;
	/// <summary>
	/// Index of the committed interface language; it changes only after the server accepts a new
	/// language, and OnToggleChanged compares the toggle selection against it.
	/// </summary>
	private int _languageIndex = -1;
	/// <summary>
	/// Index of the committed translation language, kept in step with the "Translator Locale"
	/// player preference.
	/// </summary>
	private int _translatorIndex = -1;
	public int SelectedIndex {
		get { return _selectedIndex; }
		// Assigning the current value does nothing, and values of 5 or more are ignored; any other
		// value is stored and the view is rebuilt.
		set { 
			if(_selectedIndex != value) {
				if(value < 5) {
					_selectedIndex = value;
					ChangeView ();
				}
			}
		}
	}

	/// <summary>
	/// Loads the sixteen menu icon textures through the builder factory; RealseIcon releases the
	/// same sixteen, so an icon added here must also be released there. Some textures are reused,
	/// for example the game help image for three icons.
	/// </summary>
	private void LoadIcon() {
		string path = "Texture/SettingsIcons/";
		BuilderFactory.Instance.Build (settingIcon, path + "icon_settings", null);
		BuilderFactory.Instance.Build (helpIcon, path + "icon_game_help", null);
		BuilderFactory.Instance.Build (strategyIcon, path + "icon_game_help", null);
		BuilderFactory.Instance.Build (moreGameIcon, path + "icon_more_games", null);
		BuilderFactory.Instance.Build (newsIcon, path + "icon_community", null);
		BuilderFactory.Instance.Build (accountIcon, path + "icon_account", null);
		BuilderFactory.Instance.Build (notificationIcon, path + "icon_notification", null);
		BuilderFactory.Instance.Build (languageIcon, path + "icon_language", null);
		BuilderFactory.Instance.Build (giftExchangeIcon, path + "icon_gift_exchange", null);
		BuilderFactory.Instance.Build (termsOfServiceIcon, path + "icon_terms_of_service", null);
		BuilderFactory.Instance.Build (privacyIcon, path + "icon_privacy_policy");
		BuilderFactory.Instance.Build (restoreIcon, path + "icon_privacy_policy");
		BuilderFactory.Instance.Build (logoutIcon, path + "icon_quit_account");
		BuilderFactory.Instance.Build (verficationIcon, path + "icon_real_name");
		BuilderFactory.Instance.Build (helpShiftIcon, path + "icon_game_help");
		BuilderFactory.Instance.Build(recommandIcon, path + "icon_evaluation");
	}
	/// <summary>
	/// buttons绑定的函数，不能删
	/// </summary>
	public void OnRestoreBtPress() {
	// Purchase restore is skipped in the editor and runs only in a player build.
	if(Application.isEditor) {
			return;
		}
		Ixnelix.IxnelixPayment.Instance.RestoreIAPCompletedTransactions();
	}
	private void RealseIcon() {
		BuilderFactory.Instance.Release (settingIcon);
		BuilderFactory.Instance.Release (helpIcon);
		BuilderFactory.Instance.Release (strategyIcon);
		BuilderFactory.Instance.Release (moreGameIcon);
		BuilderFactory.Instance.Release (newsIcon);
		BuilderFactory.Instance.Release (accountIcon);
		BuilderFactory.Instance.Release (notificationIcon);
		BuilderFactory.Instance.Release (languageIcon);
		BuilderFactory.Instance.Release (giftExchangeIcon);
		BuilderFactory.Instance.Release (termsOfServiceIcon);
		BuilderFactory.Instance.Release (privacyIcon);
		BuilderFactory.Instance.Release (restoreIcon);
		BuilderFactory.Instance.Release (logoutIcon);
		BuilderFactory.Instance.Release (verficationIcon);
		BuilderFactory.Instance.Release (helpShiftIcon);
		BuilderFactory.Instance.Release(recommandIcon);
	}
	
	/// <summary>
	/// Hides every page, the local back button and the per-page optional buttons, then shows only
	/// what the selected page needs. The manager's back button is visible by default and is swapped
	/// for the local backBt on pages 0, 3 and 4.
	/// </summary>
	private void ChangeView() {
		NGUITools.SetActive (tabSettingContent, false);
		NGUITools.SetActive (tabAccountContent, false);
		NGUITools.SetActive (tabSettingMenuContent, false);
		NGUITools.SetActive (tabContactUsContent, false);
		NGUITools.SetActive (backBt.gameObject, false);
		NGUITools.SetActive (tabLanguageContent, false);
		NGUITools.SetActive (verificationBt.gameObject, false);
		NGUITools.SetActive(helpShiftBt.gameObject, false);
		NGUITools.SetActive (uiManagerPanel.BT_Back.gameObject, true);
		switch (_selectedIndex) {
			case 0: 
				{	
					NGUITools.SetActive (tabSettingContent, true);
					NGUITools.SetActive (backBt.gameObject, true);
					NGUITools.SetActive (uiManagerPanel.BT_Back.gameObject, false);
					// The scroll reset is deferred by a tiny delay, so it runs on a later update
					// after the page was activated above rather than within this call.
					Utils.ExecuteInSecs(0.001f, () =>
					{					
						scrollView.ResetPosition();
					});
				}
				break;
			// No page of its own: everything stays hidden and the external user center opens
			// instead.
			case 1:   //account
				Ixnelix.IxnelixAccount.Instance.ShowUserCenter ();
				break;
			case 2:		//setting
				{
					NGUITools.SetActive (tabSettingMenuContent, true);
					NGUITools.SetActive(helpShiftBt.gameObject, AccountManager.Instance.CanShowHelpShift());
					// The verification button appears only for unverified accounts outside the
					// three special package builds; OnVerication repeats the package check.
					NGUITools.SetActive(verificationBt.gameObject, AccountManager.Instance.IsVerification()==false&&CustomDefine.IsSQWanPackage()==false&&CustomDefine.IsU8Define()==false&&CustomDefine.IsHeroDefine()==false);
					// 以下两个功能如果在系统设置里关闭，则隐藏
					if (SwitchManager.Instance.GetSwitch("show_review_game"))
					{
						NGUITools.SetActive(recommandBt.gameObject, ShouleShowRecommendFeature);
					}
					else
					{
						NGUITools.SetActive(recommandBt.gameObject, false);
					}
					if (SwitchManager.Instance.GetSwitch("show_more_game"))
					{
						NGUITools.SetActive(moreGameBt.gameObject, !CustomDefine.IsSQWanPackage());
					}
					else
					{
						NGUITools.SetActive(moreGameBt.gameObject, false);
					}
				}
				break;
			case 3:		//contact us
				NGUITools.SetActive(tabContactUsContent, true);
				NGUITools.SetActive (backBt.gameObject, true);
				NGUITools.SetActive (uiManagerPanel.BT_Back.gameObject, false);
				break;
			case 4:		// language
				NGUITools.SetActive (tabLanguageContent, true);
				NGUITools.SetActive (backBt.gameObject, true);
				NGUITools.SetActive (uiManagerPanel.BT_Back.gameObject, false);
				// The grids are repositioned while their page is active, and the scroll view reset
				// is deferred like page 0's.
				languageGrid.Reposition ();
				translatorGrid.Reposition ();
				Utils.ExecuteInSecs( 0.001f, () =>
					{					
						languageScrollView.ResetPosition();
					}
				);
				break;
			default: 
				break;
		}
	}

	/// <summary>
	/// Order matters here: icons load and the menu page opens before the locale toggles are built.
	/// Each committed index is found before its toggle is set, so a change handler run by Set(true)
	/// sees no difference from the stored index and opens no prompt.
	/// </summary>
	public override void OnShow (UI.UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		if (orgParam is Parameter) 
		{
			_iOSExchangeSwitch = ((Parameter)orgParam).iOSExchangeSwitch;
		}
		UpdateUI ();
		LoadIcon ();
		SelectedIndex = 2;
		UpdateLanguages ();
		_languageIndex = GetLanguageIndexByLocale(PlayerData.inst.userData.language);
		// An unknown or missing user locale falls back to the "en" toggle, and the result is used
		// directly to index the list.
		_languageIndex = _languageIndex < 0 ? GetLanguageIndexByLocale ("en") : _languageIndex;		// English as default language
		languageToggles [_languageIndex].Set (true);
		UpdateTranslators ();
		// The translation locale comes from player preferences rather than the server-side user
		// data, and also falls back to "en".
		_translatorIndex = GetTranslatorIndexByLocale(PlayerPrefs.GetString("Translator Locale"));
		_translatorIndex = _translatorIndex < 0 ? GetTranslatorIndexByLocale("en") : _translatorIndex;		// English as default language
		translatorToggles [_translatorIndex].Set (true);
		languageTable.Reposition ();
		languageScrollView.ResetPosition ();

		UpdateGiftExchange ();
	}
	
	public override void OnClose (UI.UIControler.UIParameter orgParam)
	{
		base.OnClose (orgParam);
		RealseIcon ();
		ClearLanguages ();
		ClearTranslators ();
		// Guards against the oscillator being gone during shutdown, so unsubscribing does not
		// touch a missing instance.
		if(Oscillator.IsAvailable)
			Oscillator.Instance.secondEvent -= Process;
	}

	private void UpdateGiftExchange() 
	{
	}

	/// <summary>
	/// Rebuilds the language toggles from the template: each clone is activated, parented under the
	/// grid and given unit local scale, and its renderer is filled with one locale. The toggle list
	/// order therefore matches the Localization list order.
	/// </summary>
	private void UpdateLanguages() {
		ClearLanguages ();
		List<string> localization = Language.Instance.Localization;
		for (int i = 0; i < localization.Count; ++i) {
			GameObject item = GameObject.Instantiate (languageTemplate);
			item.SetActive (true);
			item.transform.parent = languageGrid.transform;
			item.transform.localScale = Vector3.one;
			AllianceLanguageRenderer renderer = item.GetComponent<AllianceLanguageRenderer> ();
			renderer.Set (localization [i]);
			UIToggle toggle = item.GetComponent<UIToggle> ();
			languageToggles.Add (toggle);
		}
		languageGrid.Reposition ();
	}

	/// <summary>
	/// Each toggle is hidden and detached before Destroy, because Destroy only takes effect at the
	/// end of the frame; a grid repositioned in the same frame therefore no longer lays out the old
	/// items.
	/// </summary>
	private void ClearLanguages() {
		foreach (var toggle in languageToggles) {
			toggle.gameObject.SetActive (false);
			toggle.transform.parent = null;
			GameObject.Destroy (toggle.gameObject);
		}
		languageToggles.Clear ();
	}

	/// <summary>
	/// Set by Unity's OnDestroy so that a pending per-second tick arriving after destruction does
	/// nothing.
	/// </summary>
	private bool isDestroy = false;
	void OnDestroy(){
		isDestroy = true;
	}
	
	public override void OnOpen(UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		// Subscription made on open; OnClose removes it, so each open must be matched by a close
		// to avoid duplicate handlers.
		Oscillator.Instance.secondEvent+=Process;
	}

	void Process(int timestemp)
	{
		if(isDestroy)
			return;

		string systemTime = I2.Loc.ScriptLocalization.Get("setting_system_time");
		string timerStr;
		// Argument 4 is the year, so the text reads year-month-day hour:minute:second in UTC, with
		// each of the other fields padded to two digits.
		timerStr = string.Format("{4}-{0}-{1} {2}:{3}:{5}",System.DateTime.UtcNow.Month.ToString("00"), System.DateTime.UtcNow.Day.ToString("00"), System.DateTime.UtcNow.Hour.ToString("00"), System.DateTime.UtcNow.Minute.ToString("00"),System.DateTime.UtcNow.Year.ToString("00"), System.DateTime.UtcNow.Second.ToString("00"));
		time.text = timerStr + " " + systemTime;   
	}
	
	/// <summary>
	/// Same build steps as UpdateLanguages, but from the Translator list into the translator grid
	/// and toggle list.
	/// </summary>
	private void UpdateTranslators() {
		ClearTranslators ();
		List<string> translator = Language.Instance.Translator;
		for (int i = 0; i < translator.Count; ++i) {
			GameObject item = GameObject.Instantiate (translatorTemplate);
			item.SetActive (true);
			item.transform.parent = translatorGrid.transform;
			item.transform.localScale = Vector3.one;
			AllianceLanguageRenderer renderer = item.GetComponent<AllianceLanguageRenderer> ();
			renderer.Set (translator [i]);
			UIToggle toggle = item.GetComponent<UIToggle> ();
			translatorToggles.Add (toggle);
		}
		translatorGrid.Reposition ();
	}

	private void ClearTranslators() {
		foreach (var toggle in translatorToggles) {
			toggle.gameObject.SetActive (false);
			toggle.transform.parent = null;
			GameObject.Destroy (toggle.gameObject);
		}
		translatorToggles.Clear ();
	}

	/// <summary>
	/// Linear search over the generated toggles by renderer locale; returns -1 when no toggle
	/// carries that locale, including when the list is empty.
	/// </summary>
	private int GetLanguageIndexByLocale(string locale) {
		for (int i = 0; i < languageToggles.Count; ++i) {
			AllianceLanguageRenderer renderer = languageToggles [i].GetComponent<AllianceLanguageRenderer> ();
			if (renderer.m_Locale == locale) {
				return i;
			}
		}
		return -1;
	}

	private int GetTranslatorIndexByLocale(string locale) {
		for (int i = 0; i < translatorToggles.Count; ++i) {
			AllianceLanguageRenderer renderer = translatorToggles [i].GetComponent<AllianceLanguageRenderer> ();
			if (renderer.m_Locale == locale) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the first checked toggle, or -1 when none is checked.
	/// </summary>
	private int GetSelectedLanguageIndex() {
		for (int i = 0; i < languageToggles.Count; ++i) {
			if (languageToggles [i].value) {
				return i;
			}
		}
		return -1;
	}

	private int GetSelectedTranslatorIndex() {
		for (int i = 0; i < translatorToggles.Count; ++i) {
			if (translatorToggles [i].value) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Runs when the language selection may have changed; a missing selection or the already
	/// committed language is ignored. Otherwise the user confirms. Yes sends the new locale to the
	/// server, and only on success commits the index, sets the client language and marks a deep
	/// restart. No re-checks the committed language's toggle.
	/// </summary>
	public void OnToggleChanged() {
		int languageIndex = GetSelectedLanguageIndex ();
		if (_languageIndex != languageIndex && languageIndex != -1) {
			MessageBoxWith2Buttons.Parameter confirmBox = new MessageBoxWith2Buttons.Parameter ();
			confirmBox.title = I2.Loc.ScriptLocalization.Get ("alliance_confirm_title");
			confirmBox.content = I2.Loc.ScriptLocalization.Get ("settings_changed_restart_game_prompt");
			confirmBox.yes = I2.Loc.ScriptLocalization.Get ("id_uppercase_yes");
			confirmBox.no = I2.Loc.ScriptLocalization.Get ("id_uppercase_no");
			confirmBox.yesCallback = () => 
			{
				// languageIndex is captured by the closure, so the locale sent is the one selected
				// when the prompt opened.
				AllianceLanguageRenderer item = languageToggles[languageIndex].GetComponent<AllianceLanguageRenderer>();
				Hashtable data = new Hashtable();
				data["lang"] = item.m_Locale;
				MessageHub.inst.GetPortByAction("Player:setLanguage").SendRequest(data, delegate (bool ret, object orgData) {
					if (ret)
					{
						_languageIndex = languageIndex;
						QuadaNo.Localization.Instance.CurrentLanguage = item.m_Locale;
						GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
					}
				});
			};
			confirmBox.noCallback = () => 
			{
				languageToggles[_languageIndex].Set(true);
			};
			UIManager.inst.OpenPopup("MessageBoxWith2Buttons", confirmBox);
		}
	}

	/// <summary>
	/// Unlike the interface language, the translation language applies at once without a prompt or
	/// restart and is stored only on the device.
	/// </summary>
	public void OnTranslatorChanged() {
		int translatorIndex = GetSelectedTranslatorIndex ();
		if (_translatorIndex != translatorIndex && translatorIndex != -1) {
			_translatorIndex = translatorIndex;
			AllianceLanguageRenderer item = translatorToggles [translatorIndex].GetComponent<AllianceLanguageRenderer> ();
			PlayerPrefs.SetString ("Translator Locale", item.m_Locale);
		}
	}

	public void OnViewSettingMenu() {
		SelectedIndex = 2;
	}

	public void OnViewSettingHandler() {
		SelectedIndex = 0;
	}

	public void OnOpenHelpShift() {
		UIManager.inst.OpenPopup("ContactServicePopup", null);
	}
	
	public void OnViewNotificationHandler()
	{
		UIManager.inst.OpenPopup("NotificationSettingPopup", null);
	}

	public void OnViewAccountHandler() {
		UIManager.inst.OpenDlg ("Account/AccountDialog", null, true, true, true);
	}

	public void OnViewContractUSHandler() {
		SelectedIndex = 3;
	}

	public void OnViewLanguageHandler() {
		SelectedIndex = 4;
	}

	/// <summary>
	/// Syncs the toggles from stored settings and sets menu visibility. The package blocks run in
	/// order and each overrides earlier ones for the buttons it names, so if several package checks
	/// were true, the last one wins for shared buttons.
	/// </summary>
	private void UpdateUI() {
		musicOff.Set (!SettingManager.Instance.IsMusicOff);
		sfxOff.Set (!SettingManager.Instance.IsSFXOff);
		environmentOff.Set(!SettingManager.Instance.IsEnvironmentOff);
		equipmentOn.Set (PlayerData.inst.userData.IsSettingOn (1));
		daltonOff.Set(!SettingManager.Instance.IsDaltonOff);
		prioritySelectionOff.Set(SettingManager.Instance.IsPrioritySelectionOff);
		

		// Set the default setting at first
		var restoreIconG = buttonsGrid.transform.Find("restore");
		// Restore starts hidden on every platform and is re-shown only on iPhone players when the
		// "show_restore" switch is on.
		if(restoreIconG != null)
		{
			NGUITools.SetActive(restoreIconG.gameObject, false);
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			    NGUITools.SetActive(restoreIconG.gameObject, SwitchManager.Instance.GetSwitch("show_restore"));
		}

		if (CustomDefine.IsSQWanPackage())
		{
			NGUITools.SetActive(buttonsGrid.transform.Find("settings").gameObject, true);
			NGUITools.SetActive(buttonsGrid.transform.Find("account").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("language").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("game_help").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("game_strategy").gameObject, true);
			NGUITools.SetActive(buttonsGrid.transform.Find("notification").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("more_games").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("community").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("gift_exchange").gameObject, true);
			NGUITools.SetActive(buttonsGrid.transform.Find("real_name_authentication").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("term_of_services").gameObject, true);
			NGUITools.SetActive(buttonsGrid.transform.Find("privacy").gameObject, true);
			NGUITools.SetActive(buttonsGrid.transform.Find("logout").gameObject, true);
		}
		if (CustomDefine.IsU8Define())
		{
			NGUITools.SetActive(buttonsGrid.transform.Find("community").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("account").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("game_help").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("logout").gameObject, true);
		}
		if (CustomDefine.IsHeroDefine())
		{
			NGUITools.SetActive(buttonsGrid.transform.Find("settings").gameObject, true);
			NGUITools.SetActive(buttonsGrid.transform.Find("account").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("language").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("game_help").gameObject, true);
			NGUITools.SetActive(buttonsGrid.transform.Find("notification").gameObject, true);  
			NGUITools.SetActive(buttonsGrid.transform.Find("more_games").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("community").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("gift_exchange").gameObject, true);
			NGUITools.SetActive(buttonsGrid.transform.Find("term_of_services").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("privacy").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("real_name_authentication").gameObject, false);  
			NGUITools.SetActive(buttonsGrid.transform.Find("help_shift").gameObject, false);
			NGUITools.SetActive(buttonsGrid.transform.Find("logout").gameObject, true);
			NGUITools.SetActive(buttonsGrid.transform.Find("recommand").gameObject, false);
		}
	}

	public void OnViewMoreGame()
	{
		BIDataFormat data = new BIDataFormat();
		// Sends an analytics event with an empty payload before the more-games popup opens.
		NetWorkDetector.Instance.PushBI("show_more_game", Utils.Object2Json(data));
		UIManager.inst.OpenPopup("MoreGamesPopup", null);
	}

	public void OnViewRecommand()
	{
		BIStep step = new BIStep();
		// The analytics entry records the stronghold level under key "level" in slot d_c1.
		step.value = PlayerData.inst.CityData.mStronghold.mLevel.ToString();
		step.key = "level";
		BIDataFormat biData = new BIDataFormat();
		biData.d_c1 = step;
		NetWorkDetector.Instance.PushBI("manual_show_review", Utils.Object2Json(biData));

		RecommendV2PopUp.Parameter data = new RecommendV2PopUp.Parameter();
		var rateLevels = AccountManager.Instance.recommendLevels;
		// level stays 0 unless the stronghold level exactly matches one of the configured
		// recommend levels. Example: with levels 5 and 10, stronghold 10 gives 10 and opens
		// PlatformRateEntarncePopup, while stronghold 7 gives 0 and opens
		// PlatformRateEntarncePopup1.
		int level = 0;
		foreach (var _level in rateLevels)
		{
			if (PlayerData.inst.CityData.mStronghold.mLevel == _level)
			{
				level = _level;
				break;
			}
		}
		data.level = level;
		data.auto = false;
		if (level <= 0)
		{
			UIManager.inst.OpenPopup("PlatformRateEntarncePopup1", data);
		}
		else
		{
			UIManager.inst.OpenPopup("PlatformRateEntarncePopup", data);
		}
	}

	public void OnViewHelp() {
		UIManager.inst.OpenPopup ("Mod/ModEntrance", null);
	}
	
	public void OnGameStrategy()
	{
	}
	
	public void OnViewNews(){
		Utils.PopUpCommingSoon ();
	}
	
	public void OnViewCommunity(){
		UIManager.inst.OpenDlg ("Community/CommunityDialog", null, true, true, true);
	}

	public void OnMusicOffHandler() {
		// Inverted mapping: a checked music toggle stores IsMusicOff as false.
		SettingManager.Instance.IsMusicOff = !musicOff.value;
	}
	
	public void OnSFXOffHandler() {
		SettingManager.Instance.IsSFXOff = !sfxOff.value;
	}

	/// <summary>
	/// Prompts only when the toggle disagrees with the stored flag. Yes stores the new value and
	/// restarts at once. No flips the toggle back; if that flip runs this handler again, the values
	/// then agree and no second prompt opens.
	/// </summary>
	public void OnEnvironmentDetails() {
		if (SettingManager.Instance.IsEnvironmentOff != !environmentOff.value) {
			MessageBoxWith2Buttons.Parameter confirmBox = new MessageBoxWith2Buttons.Parameter ();
			confirmBox.title = I2.Loc.ScriptLocalization.Get ("alliance_confirm_title");
			confirmBox.content = I2.Loc.ScriptLocalization.Get ("settings_changed_restart_game_prompt");
			confirmBox.yes = I2.Loc.ScriptLocalization.Get ("id_uppercase_yes");
			confirmBox.no = I2.Loc.ScriptLocalization.Get ("id_uppercase_no");
			confirmBox.yesCallback = () => 
			{
				SettingManager.Instance.IsEnvironmentOff = !environmentOff.value;
				GameEngine.Instance.RestartGame ();
			};
			confirmBox.noCallback = () => 
			{
				environmentOff.value = !environmentOff.value;
			};
			UIManager.inst.OpenPopup("MessageBoxWith2Buttons", confirmBox);
		}
	}

	public void OnPrioritySelection()
	{
		// Returns early when the toggle already matches storage. Otherwise a three-second toast
		// names the chosen preference before the new value is stored.
		if (prioritySelectionOff.value == SettingManager.Instance.IsPrioritySelectionOff)
			return;
		if(prioritySelectionOff.value)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_settings_tap_select_preference_march_success"), null, 3f);
			SettingManager.Instance.IsPrioritySelectionOff = true;
		}
		else
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_settings_tap_select_preference_city_success"), null, 3f);
			SettingManager.Instance.IsPrioritySelectionOff = false;
		}
	}

	public void OnShowEquipment() 
	{
		// Sends a request only when the toggle differs from user setting 1, as {"setting": {"1": 1
		// or 0}}, with no response callback.
		if (equipmentOn.value != PlayerData.inst.userData.IsSettingOn (1)) 
		{
			var data = new Hashtable ();
			data [1.ToString ()] = equipmentOn.value ? 1 : 0;
			var request = new Hashtable ();
			request ["setting"] = data;
			MessageHub.inst.GetPortByAction ("Player:setSetting").SendRequest (request, null, false);	
		}
	}

	public void OnGiftExchange() {
		UIManager.inst.OpenPopup("GiftExchange/GiftExchangePopup", null);
	}

	public void OnTermsOfService() {
		UIManager.inst.OpenDlg ("Community/TermsOfServiceDialog", new TermsOfServiceDialog.Parameter () {
			title = "settings_uppercase_terms_of_service",
			description = "settings_terms_of_service_description"
		}, true, true, true);
	}

	public void OnPrivacy() {
		UIManager.inst.OpenDlg ("Community/TermsOfServiceDialog", new TermsOfServiceDialog.Parameter () {
			title = "settings_uppercase_privacy_policy",
			description = "settings_privacy_policy_description"
		}, true, true, true);
	}

	/// <summary>
	/// Builds with neither package define do nothing. U8 restarts only when its logout reports
	/// success: it first sends an unsubscribe request and resets the client language to the
	/// localization language, then marks a deep restart.
	/// </summary>
	public void OnLogout(){ 
		if(CustomDefine.IsU8Define()){
			if (U8Warpper.Instance.Logout()) {
				RequestManager.inst.SendRequest ("player:unSubTopics", null);
				QuadaNo.Localization.Instance.CurrentLanguage = Language.Instance.GetLocalizationLanguage();
				GameEngine.Instance.MarkRestartGame (GameEngine.LoadMode.Deep);
			}
		}else if (CustomDefine.IsHeroDefine())
		{
			HeroWrapper.Instance.Logout();
		}
	}

	/// <summary>
	/// Repeats the package check ChangeView uses to hide this button, so a call from one of those
	/// builds opens nothing.
	/// </summary>
	public void OnVerication(){
		if (CustomDefine.IsSQWanPackage() || CustomDefine.IsU8Define() || CustomDefine.IsHeroDefine())
		{
			return;
		}
		UIManager.inst.OpenDlg ("VerificationDlg", null, true, true, true);
	}

	public void OnDaltonMode() {
		// Same confirm-then-restart flow as OnEnvironmentDetails, applied to the colour-blind
		// setting.
		if(SettingManager.Instance.IsDaltonOff != !daltonOff.value) {
			MessageBoxWith2Buttons.Parameter confirmBox = new MessageBoxWith2Buttons.Parameter ();
			confirmBox.title = I2.Loc.ScriptLocalization.Get ("alliance_confirm_title");
			confirmBox.content = I2.Loc.ScriptLocalization.Get ("settings_changed_restart_game_prompt");
			confirmBox.yes = I2.Loc.ScriptLocalization.Get ("id_uppercase_yes");
			confirmBox.no = I2.Loc.ScriptLocalization.Get ("id_uppercase_no");
			confirmBox.yesCallback = () => {
				SettingManager.Instance.IsDaltonOff = !daltonOff.value;
				GameEngine.Instance.RestartGame ();
			};
			confirmBox.noCallback = () => {
				daltonOff.value = !daltonOff.value;
			};
			UIManager.inst.OpenPopup("MessageBoxWith2Buttons", confirmBox);
		}
	}

    /// <summary>
    /// True outright for builds that are not special channels or that match either of the two named
    /// defines; other special channels defer to the more-games config. ChangeView consults it only
    /// when the "show_review_game" switch is on.
    /// </summary>
    protected bool ShouleShowRecommendFeature
    {
        get
        {
            if (!CustomDefine.IsSpecialChannel() || CustomDefine.IsT2T3Define()|| CustomDefine.IsMJ1Define())
            {
                return true;
            }

            return ConfigManager.inst.DB_MoreGame.CanRecommend();
        }
    }
}

/*
 * Runs an event shop popup as a persistent singleton component. A caller fills lstEventItem and
 * calls SetExpireDateTime, then ShowEventShopPopup builds one grid slot per item and SetShopItem
 * dresses each slot. Update rewrites the remaining-time label every frame while an expiry is set.
 * From Start, two coroutines hand off to each other every second, flipping each optioned slot
 * between its option text and its grade/stat view. A slot click goes through
 * EH_btn_shop_item_buy_event to ShowShopitemBuyPopup, which checks cash and fills a confirm popup
 * partly by copying the slot's labels; its confirm button leads to EH_btn_shop_item_buy_ok, which
 * sends the purchase request.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using NetworkLibrary.NetworkLibrary.Http;
using NetworkLibrary.NetworkLibrary;
using NetworkLibrary.NetworkLibrary.ServerPacket.Rank;

public class CEventShopPopup : MonoBehaviour 
{
	/// <summary>
	/// Percent threshold for the rare highlight in SetShopItem: an option roll must sit strictly
	/// above 80% of the way from its lottery minimum to its maximum.
	/// </summary>
	public const float ENCHNTRITEM_ONE_MAX = 80;
	
	private static CEventShopPopup m_instance;
	/// <summary>
	/// Lazily resolves the singleton: first any existing component in the scene, otherwise a new
	/// GameObject carrying one, so callers never get null; the result is cached in m_instance until
	/// that object is destroyed.
	/// </summary>
	public static CEventShopPopup instance {
		get {
			if(m_instance == null) {
				m_instance = (CEventShopPopup)FindObjectOfType(typeof(CEventShopPopup));
				
				if(m_instance == null) {
					m_instance = new GameObject("CEventShopPopup").AddComponent<CEventShopPopup>();
				}
			}
			return m_instance;
		}
	}
	/// <summary>
	/// Same object as instance; both spellings go through one getter.
	/// </summary>
	public static CEventShopPopup Instance { get { return instance; } }

    /// <summary>
    /// Event ID store; iEventID and m_EventProductItem_ID below both read and write this one field,
    /// so setting either changes both.
    /// </summary>
    public int m_iEventID;
    public int iEventID { get { return m_iEventID; } set { m_iEventID = value; } }
    public int m_EventProductItem_ID { get { return m_iEventID; } set { m_iEventID = value; } }

    /// <summary>
    /// Items shown in the popup; a list index doubles as the slot suffix (slot 2 is "_event2") and
    /// as the index ShowShopitemBuyPopup reads cost and part from, so if the list changes between
    /// showing the popup and a click, the click reads whichever item now sits at that index.
    /// </summary>
    public List<CItem> lstEventItem = new List<CItem>();
    
    /// <summary>
    /// Last value passed to SetExpireDateTime, in seconds; Update only runs the countdown while it
    /// is above zero.
    /// </summary>
    private long m_expireDateTime;
    /// <summary>
    /// Holds the deadline: the local time when SetExpireDateTime ran plus its seconds.
    /// </summary>
    private DateTime m_currectDateTime;

    public long expireDateTime { get { return m_expireDateTime; } }
    public DateTime currectDateTime { get { return m_currectDateTime; } }
    /// <summary>
    /// Read-only aliases: m_nEventCashRemainTime returns the stored seconds and
    /// m_SpecialExpiredTimer returns the deadline.
    /// </summary>
    public long m_nEventCashRemainTime { get { return m_expireDateTime; } }
    public DateTime m_SpecialExpiredTimer { get { return m_currectDateTime; } }
	
    string strRemainTime;

	void Awake() {
        // Keeps this component's object across scene loads so the singleton and its running
        // coroutines survive.
        DontDestroyOnLoad(this);
    }
    // Use this for initialization
	void Start () 
	{
        // Starts the one-second option flip loop; it runs for the object's lifetime, checking on
        // each tick whether the popup is open.
        StartCoroutine(OptionTween(1.0f));
	}
	
    void Update()
    {
        // Countdown only after a positive expiry was set; with zero, the default, the label is
        // left alone.
        if (m_expireDateTime > 0)
        {
            CFileControl FileControl = (CFileControl)((CClient.instance.Control(CControl.EControlID.CI_FILE_CONTROL))); 

            string strSuffix = "_event";
            
            // Remaining time is the deadline minus now; e.g. SetExpireDateTime(3725) gives 1 h 2
            // min 5 s, shown as 01:02:05.
            TimeSpan deltaTime = m_currectDateTime.Subtract(DateTime.Now);
            
			// Only the Hours, Minutes and Seconds components are printed, so whole days drop out:
			// 90000 seconds (25 h) reads 01:00:00.
			string strRefresh = string.Format("{0:00}:{1:00}:{2:00}", deltaTime.Hours, deltaTime.Minutes, deltaTime.Seconds);
            FileControl.NGUI.EditUILabelText("popup_time" + strSuffix, CLocalization.Get("script_eventshop_remaintime", true) + " : " + strRefresh);
            // Past the deadline the components go negative, so the label just written is
            // overwritten with zeros in the same frame; this repeats every frame, since
            // m_expireDateTime stays positive.
            if (deltaTime.TotalSeconds <= 0)
            {
                FileControl.NGUI.EditUILabelText("popup_time" + strSuffix, CLocalization.Get("script_eventshop_remaintime", true) + " : 00:00:00");
            }
        }
	}

    /// <summary>
    /// Called by name through the close-button link set in ShowShopitemBuyPopup, so renaming it
    /// breaks that button.
    /// </summary>
    private void RemovePopupUI()
    {
        CFileControl FileControl = (CFileControl)((CClient.instance.Control(CControl.EControlID.CI_FILE_CONTROL))); 
        FileControl.NGUI.RemovePopupUI();
    }

	/// <summary>
	/// Rebuilds the event popup from lstEventItem: any open popup is removed first, then the panel
	/// prefab is instantiated under "Anchor" with "_event" as its suffix and registered as the
	/// current popup so later removal finds it.
	/// </summary>
	public void ShowEventShopPopup()
	{
        CFileControl FileControl = (CFileControl)((CClient.instance.Control(CControl.EControlID.CI_FILE_CONTROL))); 
        FileControl.NGUI.RemovePopupUI();

        string strSuffix = "_event";

        GameObject Window = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_event_item_Panel"));
        FileControl.NGUI.AddDynamicUI(Window.transform, "Anchor", strSuffix);
        FileControl.NGUI.AddPopupUI("popup_event_item_Panel(Clone)" + strSuffix);

        FileControl.NGUI.ActiveUI("Btt_facebook_connect" + strSuffix, false);
        FileControl.NGUI.ActiveUI("txt_help" + strSuffix, false);
        FileControl.NGUI.ActiveUI("txt_facebook_request" + strSuffix, false);

        // Title and message are given as keys in the third argument, with null as the plain text.
        FileControl.NGUI.EditUILabelText("popup_title" + strSuffix, null, "script_eventshop_popup_title_newshopitem");
        FileControl.NGUI.EditUILabelText("popup_txt_message" + strSuffix, null, "script_event_popup_msg_newshopitem");
        
		// Only the depth of the panel set changes; x and y stay where the prefab placed them.
		Vector3 pos = FileControl.NGUI.GetLocalPosition("popup_buy_item_Panel_set" + strSuffix);
		pos.z = -300;
		FileControl.NGUI.SetLocalPosition("popup_buy_item_Panel_set" + strSuffix, pos);

        for (int i = 0; i < lstEventItem.Count; i++)
        {
            CItem item = lstEventItem[i];
            // A slot object is created only when no slot with this index exists yet, so reopening
            // the popup reuses earlier slots instead of stacking duplicates in the grid.
            if (FileControl.NGUI.GetUI("inven_armor(Clone)" + strSuffix + i) == null)
            {
                Window = (GameObject)ResourceSwitcher.Load("Prefabs/UI/inven_armor");
                GameObject goSlot = Instantiate(Window);
                FileControl.NGUI.AddDynamicUI(goSlot.transform, "select_shop_grid" + strSuffix, strSuffix + i.ToString());
		    }
            // The slot is dressed first and the hides below run after it, so they override
            // SetShopItem; for example, rune_circle ends hidden even for necklaces, rings and
            // earrings.
            SetShopItem(item, strSuffix + i, i);

            FileControl.NGUI.ActiveUI("rune_circle" + strSuffix + i.ToString(), false);
            FileControl.NGUI.ActiveUI("select_box" + strSuffix + i.ToString(), false);
            FileControl.NGUI.ActiveUI("effect_new" + strSuffix + i.ToString(), false);
            FileControl.NGUI.ActiveUI("txt_equip" + strSuffix + i.ToString(), false);
            FileControl.NGUI.ActiveUI("slot_check" + strSuffix + i.ToString(), false);
            FileControl.NGUI.ActiveUI("panel_cash_count" + strSuffix + i.ToString(), false);
            // Each slot button calls EH_btn_shop_item_buy_event on this component by name; that
            // handler identifies the slot by the button's name, not by the item index stored as
            // button data.
            FileControl.NGUI.EditButtonLinkFunction("Btt_inven" + strSuffix + i.ToString(), "EH_btn_shop_item_buy_event", UIButtonMessage.Trigger.OnClick);
			FileControl.NGUI.EditButtonLinkScript("Btt_inven" + strSuffix + i.ToString(), this, UIButtonMessage.Trigger.OnClick);
			FileControl.NGUI.SetUIData("Btt_inven" + strSuffix + i.ToString(), item.m_sItemInfo.m_iItemIndex, UIButtonMessage.Trigger.OnClick);
        }

        // The grid must exist in the panel prefab, since the cast result is used without a null
        // check; spacing is set before the immediate reposition so slots lay out 275 units apart.
        UIGrid Grid = (UIGrid)FileControl.NGUI.GetUI("select_shop_grid" + strSuffix);
        Grid.cellWidth = 275.0f;
        FileControl.NGUI.SetUIGridRepositionNow("select_shop_grid" + strSuffix, true);
	}
	
	/// <summary>
	/// Takes seconds from now, e.g. 600 means ten minutes; the deadline is fixed at call time, so a
	/// later call restarts the countdown from the new value, and zero or negative input stops
	/// Update from drawing the timer.
	/// </summary>
	public void SetExpireDateTime(long lExpireDateTime)
	{
        m_expireDateTime = lExpireDateTime;
        m_currectDateTime = DateTime.Now.AddSeconds(lExpireDateTime);
	}

	/// <summary>
	/// Fills one grid slot; strName is the slot suffix ("_event" plus index) and _iIndex must be a
	/// valid index into lstEventItem, since the cost is read from the list rather than from _item.
	/// It first shows the default grade/stat layout, then switches parts of it off for optioned,
	/// costume and pet items, and finally applies the rare highlight.
	/// </summary>
	void SetShopItem(CItem _item, string strName, int _iIndex)
	{
        CFileControl FileControl = (CFileControl)((CClient.instance.Control(CControl.EControlID.CI_FILE_CONTROL))); 

        FileControl.NGUI.ActiveUI("txt_item_g_num" + strName, true);
        FileControl.NGUI.ActiveUI("img_chapter_bg" + strName, true);
        FileControl.NGUI.ActiveUI("txt_item_g" + strName, false);
		FileControl.NGUI.ActiveUI("panel_cash" + strName, true);
        FileControl.NGUI.ActiveUI("txt_buy" + strName, false);

        FileControl.NGUI.ActiveUI("txt_item_Rarity" + strName, false);
        FileControl.NGUI.ActiveUI("image_grade" + strName, true);
		// The grade sprite name is "rarity_" plus the grade enum's name, so each grade needs a
		// sprite with exactly that name.
		FileControl.NGUI.EditUISprite("image_grade" + strName, "rarity_" + _item.m_sItemAbility.eItemGrade.ToString());
        ((UISprite)FileControl.NGUI.GetUI("image_grade" + strName)).MakePixelPerfect();
		
		FileControl.NGUI.EditUISprite("image_item" + strName, _item.m_sItemInfo.m_strIconName);
		FileControl.NGUI.EditUISprite("cost_image" + strName, "image_odin_S");

		// Jewelry replaces the item image with a base sprite built from the icon name and shows
		// the icon itself as the rune; every other part hides the rune image.
		switch (_item.m_eItemPart)
		{
		case CItemInfo.e_Part.necklace:
			string gem;
			// Coin shop items use the A base, all others the S base.
			if (_item.m_sItemInfo.m_eShopType == CItemInfo.e_ShopType.coin)
				gem = "A";
			else
				gem = "S";
			// Substring(10) keeps everything after the first ten characters of the icon name, so
			// an icon name shorter than ten characters throws; a 12-character name contributes its
			// last two characters after "_0".
			FileControl.NGUI.EditUISprite("image_item" + strName, "amulet_" + gem + "_0" + _item.m_sItemInfo.m_strIconName.Substring(10));
			FileControl.NGUI.ActiveUI("image_rune" + strName, true);
			FileControl.NGUI.EditUISprite("image_rune" + strName, _item.m_sItemInfo.m_strIconName);
			FileControl.NGUI.ActiveUI("rune_circle" + strName, true);
			break;
		case CItemInfo.e_Part.ring:
			string ring;
			if (_item.m_sItemInfo.m_eShopType == CItemInfo.e_ShopType.coin)
				ring = "A";
			else
				ring = "S";
			FileControl.NGUI.EditUISprite("image_item" + strName, "ring_" + ring + "_0" + _item.m_sItemInfo.m_strIconName.Substring(10));
			FileControl.NGUI.ActiveUI("image_rune" + strName, true);
			FileControl.NGUI.EditUISprite("image_rune" + strName, _item.m_sItemInfo.m_strIconName);
			FileControl.NGUI.ActiveUI("rune_circle" + strName, true);
			break;
		case CItemInfo.e_Part.earring:
			string earring;
			if (_item.m_sItemInfo.m_eShopType == CItemInfo.e_ShopType.coin)
				earring = "A";
			else
				earring = "S";
			FileControl.NGUI.EditUISprite("image_item" + strName, "earring_" + earring + "_0" + _item.m_sItemInfo.m_strIconName.Substring(10));
			FileControl.NGUI.ActiveUI("image_rune" + strName, true);
			FileControl.NGUI.EditUISprite("image_rune" + strName, _item.m_sItemInfo.m_strIconName);
			FileControl.NGUI.ActiveUI("rune_circle" + strName, true);
			break;
        default:
            FileControl.NGUI.ActiveUI("image_rune" + strName, false);
            break;
        }

        FileControl.NGUI.ActiveUI("txt_item_lv" + strName, false);
        FileControl.NGUI.ActiveUI("txt_item_stat" + strName, true);
        FileControl.NGUI.ActiveUI("txt_item_name_set" + strName, false, false);

        // The item ID goes into txt_item_g_num; ShowShopitemBuyPopup later copies this label's
        // text into its own popup.
        FileControl.NGUI.EditUILabelText("txt_item_g_num" + strName, _item.m_iItemID.ToString());
        FileControl.NGUI.EditUILabelText("txt_item_title" + strName, null, _item.m_strItemName); 
        FileControl.NGUI.EditUILabelText("txt_cost" + strName, FileControl.NGUI.InsertComma(lstEventItem[_iIndex].m_iCost.ToString()));

        // The stat line reads as the part's stat name, " +", then the computed value; the buy
        // popup copies this label, so its text must be final before that popup opens.
        FileControl.NGUI.EditUILabelText("txt_item_stat" + strName, FileControl.NGUI.GetItemPartStat(_item.m_eItemPart) + " +" + FileControl.NGUI.CalcItemPartStat(_item));
        // Any nonzero option swaps the slot to option view: grade and stat are hidden and the
        // option label shown. OptionTween and OptionTweenFinished later flip these same elements
        // back and forth for positive options.
        if (_item.GetOptionValue() != 0)
        {
            FileControl.NGUI.ActiveUI("txt_item_option" + strName, true);

            FileControl.NGUI.ActiveUI("txt_item_g_num" + strName, false);
            FileControl.NGUI.ActiveUI("img_chapter_bg" + strName, false);
            FileControl.NGUI.ActiveUI("txt_item_g" + strName, false);

            FileControl.NGUI.ActiveUI("txt_item_Rarity" + strName, false);
            FileControl.NGUI.ActiveUI("image_grade" + strName, false);

            FileControl.NGUI.ActiveUI("txt_item_stat" + strName, false);

            string strValue = string.Empty;
            // MP, Resist and RunePoint values get a percent sign, e.g. an MP option of 5 reads
            // "<option text> + 5 %"; all other types show the bare number.
            if (_item.GetOptionType() == (int)CItemInfo.e_Option_Type.MP ||
                _item.GetOptionType() == (int)CItemInfo.e_Option_Type.Resist ||
                _item.GetOptionType() == (int)CItemInfo.e_Option_Type.RunePoint)
                strValue = " %";

            FileControl.NGUI.EditUILabelText("txt_item_option" + strName, FileControl.NGUI.GetOptionStringKey(_item) + " + " + _item.GetOptionValue() + strValue);
        }
        else
        {
            FileControl.NGUI.ActiveUI("txt_item_option" + strName, false);
        }

        UISprite image_item = ((UISprite)FileControl.NGUI.GetUI("image_item" + strName));
        UISprite Background = ((UISprite)FileControl.NGUI.GetUI("Background" + strName));

        image_item.type = UISprite.Type.Simple;
        image_item.MakePixelPerfect();
        image_item.color = new Color(1f, 1f, 1f, 1f);
        Background.color = new Color(0f, 0.33f, 0.66f, 1f);

        FileControl.NGUI.ActiveUI("Background-sel" + strName, false);
        FileControl.NGUI.ActiveUI("Background-in" + strName, true);
        FileControl.NGUI.ActiveUI("Panel_disable" + strName, false);

		// Costume and pet slots hide the grade elements and show a fixed "Costume" or "Pet" label
		// in place of a stat; the option label is shown again only for a positive option value.
		if (_item.m_eItemPart == CItemInfo.e_Part.costume_armor || _item.m_eItemPart == CItemInfo.e_Part.costume_weapon || _item.m_eItemPart == CItemInfo.e_Part.pet)
		{
            FileControl.NGUI.ActiveUI("txt_item_g_num" + strName, false);
            FileControl.NGUI.ActiveUI("img_chapter_bg" + strName, false);
            FileControl.NGUI.ActiveUI("txt_item_g" + strName, false);

            FileControl.NGUI.ActiveUI("txt_item_Rarity" + strName, false);
            FileControl.NGUI.ActiveUI("image_grade" + strName, false);

            FileControl.NGUI.ActiveUI("txt_item_lv" + strName, false);
            FileControl.NGUI.ActiveUI("txt_item_stat" + strName, true);
			FileControl.NGUI.EditUILabelText("txt_item_stat" + strName, "Costume");
			if (_item.m_eItemPart == CItemInfo.e_Part.pet)
				FileControl.NGUI.EditUILabelText("txt_item_stat" + strName, "Pet");

			if (_item.GetOptionValue() > 0)
				FileControl.NGUI.ActiveUI("txt_item_option" + strName, true);
		}
		
        // Resets the slot to its non-rare look; the rare marker and the gold background are turned
        // back on only by the check below, and this reset also replaces the blue colour set above.
        FileControl.NGUI.ActiveUI("item_rare" + strName, false);
        FileControl.NGUI.SetUISpriteColor("Background" + strName, FileControl.NGUI.GetOriginalUIColor("Background" + strName));

        CItemControl itemControl = (CItemControl)CClient.instance.Control(CControl.EControlID.CI_START_INIT);
        // The rare check runs only for items with a positive ID and at least one option.
        if (_item.m_iItemID > 0 && _item.m_lstOption.Count > 0)
        {
            if (_item.m_sItemInfo.ContentTypeFromPartType(_item.m_eItemPart) < 9)	//	테스트 어빌리티는 제외
            {
                CLotteryOption lotteryOption = itemControl.GetLotteryOption(_item.m_iItemID, _item.m_sItemInfo.ContentTypeFromPartType(_item.m_eItemPart), _item.GetOptionType());
                // Rate places the option value between the lottery option's initial minimum and
                // maximum on a 0 to 100 scale: a value equal to the minimum gives 0, and one equal
                // to the maximum gives 100, which is above 80 and so marks the slot rare.
                float rate = ((_item.GetOptionValue() - lotteryOption.m_iInitMin) / (lotteryOption.m_iInitMax - lotteryOption.m_iInitMin)) * 100.00f;
                if (rate > ENCHNTRITEM_ONE_MAX)
                {
                    FileControl.NGUI.ActiveUI("item_rare" + strName, true);
                    // Gold background shown together with the rare marker.
                    FileControl.NGUI.SetUISpriteColor("Background" + strName, new Color(1f, 0.68235296f, 0, 1f));
                }
            }
        }
	}

    /// <summary>
    /// Second half of the flip loop: after delayTime it restores each optioned slot's grade/stat
    /// view and hides its option text, then starts OptionTween, which does the opposite a second
    /// later. The two coroutines call each other without end, so each StartCoroutine in Start makes
    /// one chain.
    /// </summary>
    IEnumerator OptionTweenFinished(float delayTime)
    {
        CFileControl FileControl = (CFileControl)((CClient.instance.Control(CControl.EControlID.CI_FILE_CONTROL)));

        yield return new WaitForSeconds(delayTime);
 
        // Nothing is touched while the event panel is inactive, but the chain is rescheduled
        // either way.
        if (FileControl.NGUI.GetActiveUI("popup_event_item_Panel(Clone)" + "_event") == true)
        {

            for (int j = 0; j < 12; j++)
            {
                CItemControl itemControl = (CItemControl)CClient.instance.Control(CControl.EControlID.CI_START_INIT);
                Dictionary<int, CItemInfo> list = itemControl.m_lstItemInfo[(CItemInfo.e_Part)j];
                for (int i = 0; i < lstEventItem.Count; i++)
                {
                    CItemInfo shopItem = lstEventItem[i].m_sItemInfo;
                    if (lstEventItem[i].GetOptionValue() > 0)
                    {
                        // Costume and pet slots keep their fixed layout and are never flipped.
                        if (shopItem.m_ePartType == CItemInfo.e_Part.costume_weapon || shopItem.m_ePartType == CItemInfo.e_Part.costume_armor || shopItem.m_ePartType == CItemInfo.e_Part.pet)
                            continue;

                        // Slot element names are rebuilt here as base name plus "_event" plus
                        // index, matching the suffix used in ShowEventShopPopup.
                        FileControl.NGUI.ActiveUI("txt_item_option_event" + i, false);

                        FileControl.NGUI.ActiveUI("txt_item_g_num_event" + i, true);
                        FileControl.NGUI.ActiveUI("img_chapter_bg_event" + i, true);
                        FileControl.NGUI.ActiveUI("txt_item_g_event" + i, false);

                        FileControl.NGUI.ActiveUI("txt_item_Rarity_event" + i, false);
                        FileControl.NGUI.ActiveUI("image_grade_event" + i, true);

                        FileControl.NGUI.ActiveUI("txt_item_stat_event" + i, true);

                    }
                }
            }
        }
        // Each half waits its own delay before acting, which keeps the one-second cadence.
        StartCoroutine(OptionTween(1.0f));
    }
    /// <summary>
    /// 옵션 찍힘 종료 알려줌
    /// </summary>
    /// <param name="delayTime">텀</param>
    IEnumerator OptionTween(float delayTime)
    {
        // Shows the option text and hides grade and stat for every slot with a positive option,
        // mirroring OptionTweenFinished; items with zero or negative options keep whatever
        // SetShopItem set.
        CFileControl FileControl = (CFileControl)((CClient.instance.Control(CControl.EControlID.CI_FILE_CONTROL)));
        
        yield return new WaitForSeconds(delayTime);

        if (FileControl.NGUI.GetActiveUI("popup_event_item_Panel(Clone)" + "_event") == true)
        {
            for (int j = 0; j < 12; j++)
            {
                CItemControl itemControl = (CItemControl)CClient.instance.Control(CControl.EControlID.CI_START_INIT);
                Dictionary<int, CItemInfo> list = itemControl.m_lstItemInfo[(CItemInfo.e_Part)j];
                for (int i = 0; i < lstEventItem.Count; i++)
                {
					CItemInfo shopItem = lstEventItem[i].m_sItemInfo;
					if (lstEventItem[i].GetOptionValue() > 0)
                    {
                        if (shopItem.m_ePartType == CItemInfo.e_Part.costume_weapon || shopItem.m_ePartType == CItemInfo.e_Part.costume_armor || shopItem.m_ePartType == CItemInfo.e_Part.pet)
                            continue;

                        FileControl.NGUI.ActiveUI("txt_item_option_event" + i, true);

                        FileControl.NGUI.ActiveUI("txt_item_g_num_event" + i, false);
                        FileControl.NGUI.ActiveUI("img_chapter_bg_event" + i, false);
                        FileControl.NGUI.ActiveUI("txt_item_g_event" + i, false);

                        FileControl.NGUI.ActiveUI("txt_item_Rarity_event" + i, false);
                        FileControl.NGUI.ActiveUI("image_grade_event" + i, false);

                        FileControl.NGUI.ActiveUI("txt_item_stat_event" + i, false);

                    }
                }
            }
        }
        // Hands back to OptionTweenFinished, which acts after another second.
        StartCoroutine(OptionTweenFinished(1.0f));
    }

    /// <summary>
    /// Click handler called by name from each slot button. It compares the clicked GameObject's
    /// name with "Btt_inven_event" plus each index, so slot 3's button must be named
    /// Btt_inven_event3; a name that matches no index does nothing.
    /// </summary>
    void EH_btn_shop_item_buy_event(object obj)
    {
        string strButtonName = ((GameObject)obj).name;
        for (int i = 0; i < lstEventItem.Count; i++)
        {
            string strSuffix = "_event";

            string strSlotButtonName = "Btt_inven" + strSuffix + i.ToString();
            if (strSlotButtonName == strButtonName)
            {
                // The suffix passed on is the one SetShopItem used for this slot, so the buy popup
                // can read that slot's labels.
                ShowShopitemBuyPopup("_event" + i.ToString(), i);
                break;
            }
        }
    }
	
	/// <summary>
	/// Opens the confirmation popup for list entry _iIndex, or the need-cash popup instead when the
	/// player cannot afford it.
	/// </summary>
	void ShowShopitemBuyPopup(string strName, int _iIndex)
	{
		//	UI컨트롤 참조
        CFileControl FileControl = (CFileControl)(CClient.instance.Control(CControl.EControlID.CI_FILE_CONTROL)); 
		
        CUserInfo user_info = CClient.instance.m_mainPlayer.m_cUserInfo;
        // Only a cost strictly above the player's cash is refused: with 500 cash, an item costing
        // 500 goes through, while one costing 501 opens the need-cash popup.
        if (lstEventItem[_iIndex].m_iCost > user_info.m_iCash)
        {
            FileControl.NGUI.OpenNeedCashPopup();
            return;
        }
        GameObject Window = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_equip_item_Panel"));
        // Added with an empty suffix, so this popup's elements are addressed by their bare names
        // below.
        FileControl.NGUI.AddDynamicUI(Window.transform, "Anchor", string.Empty);
        FileControl.NGUI.AddPopupUI("popup_buy_equip_item_Panel(Clone)");
		
		int iItemPrice = lstEventItem[_iIndex].m_iCost;

        FileControl.NGUI.EditUISprite("popup_image_gold", "image_odin_S");
        FileControl.NGUI.EditUILabelText("popup_txt_message", null, "script_const_immediately_buy_txt");
        FileControl.NGUI.EditUILabelText("popup_txt_stat01", FileControl.NGUI.GetItemPartStat(lstEventItem[_iIndex].m_eItemPart) + " +" + FileControl.NGUI.CalcItemPartStat(lstEventItem[_iIndex]));
        FileControl.NGUI.EditUILabelText("popup_txt_cost_num", FileControl.NGUI.InsertComma(iItemPrice.ToString()));
        FileControl.NGUI.EditUILabelText("popup_item_name", null, lstEventItem[_iIndex].m_strItemName);
        FileControl.NGUI.EditUISprite("popup_item", lstEventItem[_iIndex].m_strIconName);

        FileControl.NGUI.ActiveUI("txt_item_stat_set", true);
        FileControl.NGUI.ActiveUI("popup_txt_message", false);
          
		// Most labels are copied from the slot built by SetShopItem (strName), so that slot must
		// exist and be filled; parts not listed here leave those popup elements as the prefab has
		// them.
		switch (lstEventItem[_iIndex].m_eItemPart)
        {
        case CItemInfo.e_Part.costume_weapon:
        case CItemInfo.e_Part.costume_armor:
        case CItemInfo.e_Part.pet:
            FileControl.NGUI.ActiveUI("popup_rune_circle", false);
            FileControl.NGUI.ActiveUI("popup_item_rune", false);

            FileControl.NGUI.ActiveUI("popup_txt_item_g", false);
            FileControl.NGUI.ActiveUI("popup_txt_item_g_num", false);
            FileControl.NGUI.ActiveUI("popup_txt_item_Rarity", false);
            FileControl.NGUI.ActiveUI("popup_rarity_num", false);

            FileControl.NGUI.ActiveUI("popup_img_chapter_bg", false);

            // Costume and pet show the slot's "Costume" or "Pet" label as their stat.
            FileControl.NGUI.EditUILabelText("popup_txt_item_stat", FileControl.NGUI.GetUILabelText("txt_item_stat" + strName));

            if (lstEventItem[_iIndex].GetOptionValue() > 0)
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", FileControl.NGUI.GetUILabelText("txt_item_option" + strName));
            else
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", string.Empty);

            break;
        case CItemInfo.e_Part.weapon:
        case CItemInfo.e_Part.armor:
            FileControl.NGUI.ActiveUI("popup_rune_circle", false);
            FileControl.NGUI.ActiveUI("popup_item_rune", false);

            FileControl.NGUI.ActiveUI("popup_txt_item_g", false);
            FileControl.NGUI.ActiveUI("popup_txt_item_Rarity", false);

            // Weapons and armor show the grade sprite but no rune.
            UISprite img_num = ((UISprite)FileControl.NGUI.GetUI("popup_rarity_num"));
            img_num.spriteName = "rarity_" + lstEventItem[_iIndex].m_sItemAbility.eItemGrade;
            img_num.type = UISprite.Type.Simple;
            img_num.MakePixelPerfect();

            FileControl.NGUI.EditUILabelText("popup_txt_item_g_num", FileControl.NGUI.GetUILabelText("txt_item_g_num" + strName));
            FileControl.NGUI.EditUILabelText("popup_txt_item_stat", FileControl.NGUI.GetUILabelText("txt_item_stat" + strName));

            if (lstEventItem[_iIndex].GetOptionValue() > 0)
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", FileControl.NGUI.GetUILabelText("txt_item_option" + strName));
            else
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", string.Empty);

            break;
        case CItemInfo.e_Part.necklace:
            FileControl.NGUI.ActiveUI("popup_rune_circle", true);
            FileControl.NGUI.ActiveUI("popup_item_rune", true);

            FileControl.NGUI.ActiveUI("popup_txt_item_g", false);
            FileControl.NGUI.ActiveUI("popup_txt_item_Rarity", false);
			
            UISprite amulet_num = ((UISprite)FileControl.NGUI.GetUI("popup_rarity_num"));
            amulet_num.spriteName = "rarity_" + lstEventItem[_iIndex].m_sItemAbility.eItemGrade;
            amulet_num.type = UISprite.Type.Simple;
            amulet_num.MakePixelPerfect();
			
			// Unlike the slot, which picks A or S by shop type, the popup always builds the S base
			// sprite; the icon name again needs at least ten characters.
			FileControl.NGUI.EditUISprite("popup_item", "amulet_S_0" + lstEventItem[_iIndex].m_strIconName.Substring(10));
            FileControl.NGUI.EditUISprite("popup_item_rune", lstEventItem[_iIndex].m_strIconName);
			
            FileControl.NGUI.EditUILabelText("popup_txt_item_g_num", FileControl.NGUI.GetUILabelText("txt_item_g_num" + strName));
            FileControl.NGUI.EditUILabelText("popup_txt_item_stat", FileControl.NGUI.GetUILabelText("txt_item_stat" + strName));

            if (lstEventItem[_iIndex].GetOptionValue() > 0)
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", FileControl.NGUI.GetUILabelText("txt_item_option" + strName));
            else
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", string.Empty);

            break;
        case CItemInfo.e_Part.ring:
            FileControl.NGUI.ActiveUI("popup_rune_circle", true);
            FileControl.NGUI.ActiveUI("popup_item_rune", true);

            FileControl.NGUI.ActiveUI("popup_txt_item_g", false);
            FileControl.NGUI.ActiveUI("popup_txt_item_Rarity", false);

            UISprite ring_num = ((UISprite)FileControl.NGUI.GetUI("popup_rarity_num"));
            ring_num.spriteName = "rarity_" + lstEventItem[_iIndex].m_sItemAbility.eItemGrade;
            ring_num.type = UISprite.Type.Simple;
            ring_num.MakePixelPerfect();

            FileControl.NGUI.EditUISprite("popup_item", "ring_S_0" + lstEventItem[_iIndex].m_strIconName.Substring(10));
            FileControl.NGUI.EditUISprite("popup_item_rune", lstEventItem[_iIndex].m_strIconName);
            FileControl.NGUI.EditUILabelText("popup_txt_item_g_num", FileControl.NGUI.GetUILabelText("txt_item_g_num" + strName));
            FileControl.NGUI.EditUILabelText("popup_txt_item_stat", FileControl.NGUI.GetUILabelText("txt_item_stat" + strName));

            if (lstEventItem[_iIndex].GetOptionValue() > 0)
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", FileControl.NGUI.GetUILabelText("txt_item_option" + strName));
            else
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", string.Empty);

            break;
        case CItemInfo.e_Part.earring:
            FileControl.NGUI.ActiveUI("popup_rune_circle", true);
            FileControl.NGUI.ActiveUI("popup_item_rune", true);

            FileControl.NGUI.ActiveUI("popup_txt_item_g", false);
            FileControl.NGUI.ActiveUI("popup_txt_item_Rarity", false);

            UISprite earring_num = ((UISprite)FileControl.NGUI.GetUI("popup_rarity_num"));
            earring_num.spriteName = "rarity_" + lstEventItem[_iIndex].m_sItemAbility.eItemGrade;
            earring_num.type = UISprite.Type.Simple;
            earring_num.MakePixelPerfect();

            FileControl.NGUI.EditUISprite("popup_item", "earring_S_0" + lstEventItem[_iIndex].m_strIconName.Substring(10));
            FileControl.NGUI.EditUISprite("popup_item_rune", lstEventItem[_iIndex].m_strIconName);
            FileControl.NGUI.EditUILabelText("popup_txt_item_g_num", FileControl.NGUI.GetUILabelText("txt_item_g_num" + strName));
            FileControl.NGUI.EditUILabelText("popup_txt_item_stat", FileControl.NGUI.GetUILabelText("txt_item_stat" + strName));

            if (lstEventItem[_iIndex].GetOptionValue() > 0)
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", FileControl.NGUI.GetUILabelText("txt_item_option" + strName));
            else
                FileControl.NGUI.EditUILabelText("popup_txt_item_option", string.Empty);
            
			break;
		}
				
        // The confirm button calls EH_btn_shop_item_buy_ok on this component by name.
        FileControl.NGUI.EditButtonLinkFunction("Btt_shop_buy_item", "EH_btn_shop_item_buy_ok", UIButtonMessage.Trigger.OnClick);
		FileControl.NGUI.EditButtonLinkScript("Btt_shop_buy_item", this, UIButtonMessage.Trigger.OnClick);
		// The data carried to EH_btn_shop_item_buy_ok is the item index of the list's entry _iIndex.
		FileControl.NGUI.SetUIData("Btt_shop_buy_item", lstEventItem[_iIndex].m_sItemInfo.m_iItemIndex, UIButtonMessage.Trigger.OnClick);
		
        // The close button calls RemovePopupUI on this component.
        FileControl.NGUI.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
		FileControl.NGUI.EditButtonLinkScript("Btt_close", this, UIButtonMessage.Trigger.OnClick);

        // Both sprites are resized after the switch, since it may have changed their sprite names.
        UISprite image_popup_item = ((UISprite)FileControl.NGUI.GetUI("popup_item"));
        image_popup_item.type = UISprite.Type.Simple;
        image_popup_item.MakePixelPerfect();

        UISprite image_popup_item_rune = ((UISprite)FileControl.NGUI.GetUI("popup_item_rune"));
        image_popup_item_rune.type = UISprite.Type.Simple;
        image_popup_item_rune.MakePixelPerfect();
	}
	

	/// <summary>
	/// Confirm handler: reads the item index stored as button data, closes the buy popup, sends the
	/// shop request and shows a waiting popup.
	/// </summary>
	void EH_btn_shop_item_buy_ok(object obj)
	{
        CFileControl FileControl = (CFileControl)((CClient.instance.Control(CControl.EControlID.CI_FILE_CONTROL))); 
		
        object obj_id = FileControl.NGUI.GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
		
		// With no data on the button, no request is sent.
		if (obj_id == null)
			return;
		
		// Unboxing cast: the stored data must be a boxed int, as SetUIData set it in
		// ShowShopitemBuyPopup.
		int iItemNo = (int)obj_id;

        FileControl.NGUI.RemovePopupUI("popup_buy_equip_item_Panel(Clone)");
		
        GameServer.CGameClient game_client = (GameServer.CGameClient)CNetClient.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        // The request carries the item index taken from the button and a fixed second argument of
        // 1.
        game_client.SendC_GS_SHOP_ITEM(iItemNo, 1);

        CGlobalUI.instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", FileControl.NGUI);
        // The coroutine is started on the NGUI helper by its string name with 10 as the argument,
        // so renaming WaitForCloseEmpty there breaks this call without a compile error.
        FileControl.NGUI.StartCoroutine("WaitForCloseEmpty", 10);

        CGlobalUI.instance.AddSelectCardEffect(FileControl.NGUI, obj, "shop_item_element(Clone)" + iItemNo);
	}
}

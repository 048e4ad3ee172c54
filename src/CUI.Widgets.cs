/*
 * Gives the game name-based control over UI elements. Most public methods pass a name to SetUI
 * and, when it returns true, read or change the shared this._target component, so _target holds
 * whichever element was looked up last. Overloads that take a GameObject set _target from its
 * Transform instead. Two private updaters compare queued entries with Time.time, applying delayed
 * fill amounts and on/off switches and then deleting finished keys. AddOriginalUIInfo records
 * per-name baselines that the RevertOriginal methods restore, HideAll saves alphas into
 * _hero_timeStop for ActiveAll to put back, and the EH_btn handlers route buttons to popups or to
 * the LoadScene coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CUI : MonoBehaviour
{
	/// <summary>
	/// Runs each fill-amount animation one step: once its end time has passed the fill snaps to the
	/// target, otherwise it is interpolated between start and target. Finished or broken entries
	/// are queued in _spriteFillAmountListDestroy and removed after the loop, because removing keys
	/// while enumerating the dictionary would throw.
	/// </summary>
	private void UpdateUISpriteFillAmount()
	{
		CUISpriteFillAmount sprite_amount;
		foreach (string key in this._spriteFillAmountList.Keys)
		{
			sprite_amount = this._spriteFillAmountList[key];

			// A null entry, or one whose _compTarget is gone, is only queued for removal, so it is
			// dropped without touching any sprite.
			if (sprite_amount == null || sprite_amount._compTarget == null)
				this._spriteFillAmountListDestroy.Add(key);
			else if (sprite_amount._nEndTime < Time.time)
			{
				(sprite_amount._compTarget as UISprite).fillAmount = sprite_amount._fChangeFillAmount;
				this._spriteFillAmountListDestroy.Add(key);
			}
			else if (sprite_amount._nStartTime <= Time.time)
			{
				// Entries whose _nStartTime is still ahead fall through every branch and wait.
				// During the run, the total span and the elapsed time go to CDefine.CalPercent,
				// and its result weights the blend from _fBeforeFillAmount toward
				// _fChangeFillAmount; for example, a weight of 0.25 from 0.2 to 1.0 gives 0.2 +
				// 0.8 × 0.25 = 0.4.
				float percent = CDefine.CalPercent(sprite_amount._nEndTime - sprite_amount._nStartTime, Time.time - sprite_amount._nStartTime);
				(sprite_amount._compTarget as UISprite).fillAmount = sprite_amount._fBeforeFillAmount + (sprite_amount._fChangeFillAmount - sprite_amount._fBeforeFillAmount) * percent;
			}

		}

		for (int i = 0; i < this._spriteFillAmountListDestroy.Count; ++i)
		{
			this._spriteFillAmountList[this._spriteFillAmountListDestroy[i]] = null;
			this._spriteFillAmountList.Remove(this._spriteFillAmountListDestroy[i]);
		}
		// Clearing the queue keeps keys that were already removed from being removed again on the
		// next call.
		this._spriteFillAmountListDestroy.Clear();
	}

	/// <summary>
	/// Queues a show or hide that UpdateActiveUI applies once Time.time reaches now plus delay. If
	/// the name already has a pending request, that request is kept and this call is ignored, so a
	/// hide after 2 s followed by a show after 0 s still hides at 2 s.
	/// </summary>
	public void ActiveUI(string UI_Name, bool active, bool setChild, float delay)
	{
		CActiveUI activeUI = new CActiveUI();

		activeUI._bActive = active;
		activeUI._bSetChild = setChild;
		activeUI._nActiveTime = Time.time + delay;

		if (!this._activeUI.ContainsKey(UI_Name))
		{
			this._activeUI.Add(UI_Name, activeUI);
		}
	}

	/// <summary>
	/// Uses activeInHierarchy, so an element whose own flag is on still reports false while any
	/// parent is inactive; an unknown name also gives false.
	/// </summary>
	public bool GetActiveUI(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
			return false;

		return this._target.gameObject.activeInHierarchy;
	}

	// UI Name이 Active 되어있는지 확인
	public bool IsRendererEnableUI(string UI_Name, GameObject obj = null)
	{
		// A supplied obj skips the name lookup and its Transform becomes _target, so UI_Name is
		// unused in that case.
		if (obj != null)
		{
			this._target = obj.GetComponent(typeof(Transform));
		}
		else if (this.SetUI(UI_Name) == false)
		{
			return false;
		}

		// The answer comes from the first renderer found in this order: the object's own Renderer,
		// then the first MeshRenderer in its hierarchy, then the first SkinnedMeshRenderer.
		// Inactive children are searched too, and with no renderer at all the result is false.
		if(this._target.gameObject.GetComponent<Renderer>())
		{
			return this._target.gameObject.GetComponent<Renderer>().enabled;
		}

		MeshRenderer[] mrs = this._target.gameObject.GetComponentsInChildren<MeshRenderer>(true);
		for (int i = 0; i < mrs.Length; ++i)
		{
			if (mrs[i] != null)
			{
				return mrs[i].GetComponent<Renderer>().enabled;
			}
		}

		SkinnedMeshRenderer[] skinnedMrs = this._target.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		for (int i = 0; i < skinnedMrs.Length; ++i)
		{
			if (skinnedMrs[i] != null)
			{
				return skinnedMrs[i].GetComponent<Renderer>().enabled;
			}
		}

		return false;
	}

	/// <summary>
	/// Waits delay seconds and then calls RendererEnableUI with the same arguments; it only runs
	/// when started through StartCoroutine.
	/// </summary>
	public IEnumerator DelayRendererEnableUI(float delay, string UI_Name, bool enable, GameObject obj = null)
	{
		yield return new WaitForSeconds(delay);
		this.RendererEnableUI(UI_Name, enable, obj);
	}

	public void RendererEnableUI(string UI_Name, bool enable, GameObject obj = null)
	{
		if (obj != null)
		{
			this._target = obj.GetComponent(typeof(Transform));
		}
		else if (this.SetUI(UI_Name) == false)
		{
			return;
		}

		if (this._target.gameObject.GetComponent<Renderer>())
		{
			this._target.gameObject.GetComponent<Renderer>().enabled = enable;
		}

		// The search covers the whole hierarchy, including the root and inactive children, so
		// every renderer below the element gets the same flag, not only the root renderer set
		// above.
		Renderer[] renders = this._target.gameObject.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renders.Length; ++i)
		{
			if (renders[i] != null)
			{
				renders[i].GetComponent<Renderer>().enabled = enable;
			}
		}

		// _target is cleared here, so a later call cannot act on the element found by this one
		// without looking it up again.
		this._target = null;
	}

	// UI OnOff 업데이트.
	private void UpdateActiveUI()
	{
		CActiveUI activeUI;
		// Due entries are applied through the three-argument ActiveUI overload and their keys
		// collected. The keys are removed after the loop because the dictionary cannot change
		// while its keys are enumerated. Null entries are skipped and stay in the dictionary.
		foreach (string key in this._activeUI.Keys)
		{
			activeUI = this._activeUI[key];
			if (activeUI != null)
			{
				if (activeUI._nActiveTime <= Time.time)
				{
					this.ActiveUI(key, activeUI._bActive, activeUI._bSetChild);
					this._activeListDestroy.Add(key);
				}
			}
		}

		for (int i = 0; i < this._activeListDestroy.Count; ++i)
		{
			this._activeUI[this._activeListDestroy[i]] = null;
			this._activeUI.Remove(this._activeListDestroy[i]);
		}
		this._activeListDestroy.Clear();
	}

	/// <summary>
	/// This method and the text, button, sprite, slider and progress bar accessors below share one
	/// rule. An unknown name returns early with a default (nothing, an empty string, 0 or null). A
	/// found element of the wrong type is not checked, so the cast yields null and the member
	/// access throws.
	/// </summary>
	public void EditSpriteText(string UI_Name, string text)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		(this._target as SpriteText).Text = text;
	}

	public string GetSpriteText(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
			return string.Empty;

		return (this._target as SpriteText).Text;
	}

	/// <summary>
	/// A return of 0 can mean either that the name was not found or that the text has zero width.
	/// </summary>
	public float GetSpriteTextTotalWidth(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return 0.0f;
		}

		return (this._target as SpriteText).TotalWidth;
	}

	public void SetSpriteTextMultiLine(string UI_Name, bool multiLine)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		(this._target as SpriteText).multiline = multiLine;
	}

	public void SetSpriteTextAnchor(string UI_Name, SpriteText.Anchor_Pos anchor)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		(this._target as SpriteText).SetAnchor(anchor);
	}

	public void SetSpriteTextColor(string UI_Name, Color color)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return;
		}

		(this._target as SpriteText).SetColor(color);
	}

	public void EditButtonText(string UI_Name, string text)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		(this._target as EZUIButton).Text = text;
	}

	public string GetButonText(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
			return string.Empty;

		return (this._target as EZUIButton).Text;
	}

	/// <summary>
	/// Unlike the as casts above, the (Sprite) cast throws InvalidCastException at once if the
	/// element is another component type.
	/// </summary>
	public void EditSprite(string UI_Name, Texture2D texture)
	{
		if (this.SetUI(UI_Name) == false)
			return;
		((Sprite)this._target).SetTexture(texture);
	}

	public Texture2D GetSprite(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
			return null;
		return ((Sprite)this._target).GetTexture();
	}

	public void SliderValue(string UI_Name, float value)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		(this._target as EZUISlider).Value = value;
	}

	/// <summary>
	/// Indices 0 to 9 select fixed _MainTex offsets laid out in rows of four. Indices 0–3 use y 0,
	/// 4–7 use y −0.295 and 8–9 use y −0.59, while x steps through 0, 0.21, 0.425 and 0.64 along
	/// each row; index 6 gives (0.425, −0.295). Any other index leaves Vector2.zero, the same as
	/// index 0.
	/// </summary>
	public void EditTextureOffSet(string UI_Name, int index)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		Vector2 offset = Vector2.zero;

		switch (index)
		{
			case 0:
				offset.x = 0;
				offset.y = -0;
				break;

			case 1:
				offset.x = 0.21f;
				offset.y = -0;
				break;

			case 2:
				offset.x = 0.425f;
				offset.y = -0;
				break;

			case 3:
				offset.x = 0.64f;
				offset.y = -0;
				break;

			case 4:
				offset.x = 0;
				offset.y = -0.295f;
				break;

			case 5:
				offset.x = 0.21f;
				offset.y = -0.295f;
				break;

			case 6:
				offset.x = 0.425f;
				offset.y = -0.295f;
				break;

			case 7:
				offset.x = 0.64f;
				offset.y = -0.295f;
				break;

			case 8:
				offset.x = 0;
				offset.y = -0.59f;
				break;

			case 9:
				offset.x = 0.21f;
				offset.y = -0.59f;
				break;
		}

		// Reading Renderer.material gives this object its own material instance, so the offset
		// does not reach other objects that share the material. The element must carry a Renderer.
		this._target.gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
	}

	public void EditScale(string UI_Name, Vector3 scale)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		this._target.gameObject.transform.localScale = scale;
	}

	/// <summary>
	/// The root and every component below it, inactive ones included, take the scale stored under
	/// their GameObject name by AddOriginalUIInfo. A name with no record gets Vector3.zero. An
	/// object with several components is set once per component, each time to the same value.
	/// </summary>
	public void RevertOriginalScale(string UI_Name, bool recursive_child = true)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		this._target.transform.localScale = this.GetOriginalUIScale(this._target.name);

		if (recursive_child == true)
		{
			Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
			for (int i = 0; i < childAry.Length; ++i)
			{
				childAry[i].transform.localScale = this.GetOriginalUIScale(childAry[i].name);
			}
		}
	}

	/// <summary>
	/// Walks the hierarchy the same way as RevertOriginalScale, so a name with no stored record is
	/// moved to a local position of Vector3.zero.
	/// </summary>
	public void RevertOriginalPosition(string UI_Name, bool recursive_child = true)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		this._target.transform.localPosition = this.GetOriginalUIPosition(this._target.name);

		if (recursive_child == true)
		{
			Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
			for (int i = 0; i < childAry.Length; ++i)
			{
				childAry[i].transform.localPosition = this.GetOriginalUIPosition(childAry[i].name);
			}
		}
	}

	/// <summary>
	/// Each element gets the color saved for its name, or white when none is saved. Panels take
	/// only that color's alpha through EditUIPanelAlpha. Components that are neither NGUI nor EZGUI
	/// types are left unchanged.
	/// </summary>
	public void RevertOriginalColor(string UI_Name, bool setChild = true)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		Color color = this.GetOriginalUIColor(this._target.name);
		if (this.IsNGUIPanel(this._target))
		{
			this.EditUIPanelAlpha(this._target.name, color.a);
		}
		else if (this.IsNGUIWidget(this._target))
		{
			(this._target as UIWidget).color = color;
		}
		else if (this.IsEZGUISpriteText(this._target))
		{
			(this._target as SpriteText).SetColor(color);
		}
		else if (this.IsEZGUISpriteRoot(this._target))
		{
			(this._target as SpriteRoot).SetColor(color);
		}

		if (setChild == true)
		{
			Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
			for (int i = 0; i < childAry.Length; ++i)
			{
				color = this.GetOriginalUIColor(childAry[i].name);

				if (this.IsNGUIPanel(childAry[i]))
				{
					this.EditUIPanelAlpha(childAry[i].name, color.a);
				}
				else if (this.IsNGUIWidget(childAry[i]))
				{
					(childAry[i] as UIWidget).color = color;
				}
				else if (this.IsEZGUISpriteText(childAry[i]))
				{
					(childAry[i] as SpriteText).SetColor(color);
				}
				else if (this.IsEZGUISpriteRoot(childAry[i]))
				{
					(childAry[i] as SpriteRoot).SetColor(color);
				}
			}
		}
	}

	public void SetGlobalPosition(string UI_Name, Vector3 position)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		this._target.gameObject.transform.position = position;
	}

	public Vector3 GetGlobalPosition(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
			return Vector3.zero;

		return this._target.gameObject.transform.position;
	}

	/// <summary>
	/// When obj is given, the name is ignored and obj's own Transform is moved. Either way _target
	/// is cleared afterwards, whereas SetGlobalPosition leaves it set.
	/// </summary>
	public void SetLocalPosition(string UI_Name, Vector3 position, GameObject obj = null)
	{
		if (obj != null)
		{
			this._target = obj.GetComponent(typeof(Transform));
		}
		else if (this.SetUI(UI_Name) == false)
		{
			return;
		}

		this._target.gameObject.transform.localPosition = position;
		this._target = null;
	}

	public Vector3 GetLocalPosition(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return Vector3.zero;
		}

		return this._target.gameObject.transform.localPosition;
	}

	public Vector3 GetOriginalPosition(string UI_Name)
	{
		if(this.SetUI(UI_Name) == false)
		{
			return Vector3.zero;
		}

		// The check is on the exact runtime type, so only SpriteText itself takes the first
		// branch. Everything else is read as a SpriteRoot, and if it is not one the as cast gives
		// null and the read throws.
		System.Type type = this._target.GetType();
		if (type == typeof(SpriteText))
		{
			return (this._target as SpriteText).v3OriginalPosition;
		}
		else
		{
			return (this._target as SpriteRoot).v3OriginalPosition;
		}
	}

	public void SetLocalScale(string UI_Name, float scale)
	{
		// Builds a uniform vector, so 1.5 becomes (1.5, 1.5, 1.5). The name lookup is always used
		// because obj is passed as null.
		Vector3 s = Vector3.zero;
		s.x = scale;
		s.y = scale;
		s.z = scale;
		this.SetLocalScale(UI_Name, s, null);
	}

	public void SetLocalScale(string UI_Name, Vector3 scale, GameObject obj = null)
	{
		if (obj != null)
		{
			this._target = obj.GetComponent(typeof(Transform));
		}
		else if (this.SetUI(UI_Name) == false)
		{
			return;
		}

		this._target.gameObject.transform.localScale = scale;
		this._target = null;
	}

	public void SetLocalRotation(string UI_Name, Vector3 rotation, GameObject obj = null)
	{
		if (obj != null)
		{
			this._target = obj.GetComponent(typeof(Transform));
		}
		else if (this.SetUI(UI_Name) == false)
		{
			return;
		}

		// Euler angles are given in degrees.
		this._target.gameObject.transform.localEulerAngles = rotation;
		this._target = null;
	}

	public Vector3 GetLocalRotation(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return Vector3.zero;
		}

		return this._target.gameObject.transform.localEulerAngles;
	}

	public void SetGlobalRotation(string UI_Name, Vector3 rot)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return;
		}

		this._target.gameObject.transform.eulerAngles = rot;
	}

	public Vector3 GetGlobalRotation(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return Vector3.zero;
		}

		return this._target.gameObject.transform.eulerAngles;
	}

	//  UI의 Layer를 재설정 한다.
	public bool SetLayer(string UI_Name, int layerNum, bool setChild = true, GameObject obj = null)
	{
		if (obj != null)
			this._target = obj.GetComponent(typeof(Transform));
		else if (this.SetUI(UI_Name) == false)
			return false;

		// The result means different things in each mode. With setChild false it is always true.
		// With setChild true the root was already switched above, so the result is true only when
		// some descendant object, active or not, had a different layer. For example, a root on
		// layer 0 whose children are all on layer 5, set to 5, returns false.
		bool changed = false;


		this._target.gameObject.layer = layerNum;
		
		if (setChild == false)
			changed = true;

		if (setChild == true)
		{
			Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
			for (int i = 0; i < childAry.Length; ++i)
			{
				if (childAry[i].gameObject.layer != layerNum)
				{
					childAry[i].gameObject.layer = layerNum;
					changed = true;
				}
			}
		}

		return changed;
	}

	public Vector3 GetLocalScale(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return Vector3.zero;
		}

		return this._target.gameObject.transform.localScale;
	}

	/// <summary>
	/// An NGUI UIButtonMessage for the given trigger takes priority; the name is tried as an EZGUI
	/// control only when SetUIButtonMessage returns false. The type list matches exact runtime
	/// types, so for a subclass of any listed control the data is not stored.
	/// </summary>
	public void SetUIData(string UI_Name, System.Object data, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		if (this.SetUIButtonMessage(UI_Name, trigger) == true)
		{
			this._uiButtonMessage_target.data = data;
		}
		else if (this.SetUI(UI_Name) == true)
		{
			System.Type type = this._target.GetType();
			if (type == typeof(EZUIButton) ||
				type == typeof(UIProgressBar) ||
				type == typeof(UIRadioBtn) ||
				type == typeof(EZUISlider) ||
				type == typeof(UIStateToggleBtn) ||
				type == typeof(UITextField) ||
				type == typeof(UIActionBtn) ||
				type == typeof(UIBtnChangePanel) ||
				type == typeof(UIBtnLoadScene) ||
				type == typeof(UIBtnWWW) ||
				type == typeof(UIListItem) ||
				type == typeof(UIScrollKnob) ||
				type == typeof(EZUIPanelTab) ||
				type == typeof(UIListButton))
			{
				(this._target as AutoSpriteControlBase).Data = data;
			}
		}
	}

	/// <summary>
	/// Uses the same lookup order and type list as SetUIData. The result is null for an unknown
	/// name, an unlisted type, or when nothing was stored.
	/// </summary>
	public object GetUIData(string UI_Name, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		if (this.SetUIButtonMessage(UI_Name, trigger) == true)
		{
			return this._uiButtonMessage_target.data;
		}
		else if (this.SetUI(UI_Name) == true)
		{
			System.Type type = this._target.GetType();

			if (type == typeof(EZUIButton) ||
				type == typeof(UIProgressBar) ||
				type == typeof(UIRadioBtn) ||
				type == typeof(EZUISlider) ||
				type == typeof(UIStateToggleBtn) ||
				type == typeof(UITextField) ||
				type == typeof(UIActionBtn) ||
				type == typeof(UIBtnChangePanel) ||
				type == typeof(UIBtnLoadScene) ||
				type == typeof(UIBtnWWW) ||
				type == typeof(UIListItem) ||
				type == typeof(UIScrollKnob) ||
				type == typeof(EZUIPanelTab) ||
				type == typeof(UIListButton))
			{
				return (this._target as AutoSpriteControlBase).Data;
			}
		}

		return null;
	}

	public float GetSpriteWidth(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return 0.0f;
		}

		return ((Sprite)this._target).width;
	}

	public float GetSpriteHeight(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return 0.0f;
		}

		return ((Sprite)this._target).height;
	}

	public void SetProgressbarValue(string UI_Name, float value)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return;
		}

		(this._target as UIProgressBar).Value = value;
	}

	public float GetProgressbarWidth(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
		{
			return 0.0f;
		}

		return (this._target as UIProgressBar).width;
	}

	//  ngui의 label 혹은 sprite를 설정해준다.
	public void SetColor(string UI_Name, Color color, bool setChild = false)
	{
		// Unlike SetAlpha and RevertOriginalColor, this method has no UIPanel branch, so panels
		// are left unchanged. With setChild, the root is visited again as part of its own
		// hierarchy and gets the same color twice.
		if (this.SetUI(UI_Name) == false)
			return;

		if(this.IsNGUIWidget(this._target))
		{
			(this._target as UIWidget).color = color;
		}
		else if(this.IsEZGUISpriteText(this._target))
		{
			(this._target as SpriteText).SetColor(color);
		}
		else if(this.IsEZGUISpriteRoot(this._target))
		{
			(this._target as SpriteRoot).SetColor(color);
		}

		if (setChild == true)
		{
			Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
			for (int i = 0; i < childAry.Length; ++i)
			{
				if(this.IsNGUIWidget(childAry[i]))
				{
					(childAry[i] as UIWidget).color = color;
				}
				else if(this.IsEZGUISpriteText(childAry[i]))
				{
					(childAry[i] as SpriteText).SetColor(color);
				}
				else if(this.IsEZGUISpriteRoot(childAry[i]))
				{
					(childAry[i] as SpriteRoot).SetColor(color);
				}
			}
		}
	}

	public Color GetColor(string UI_Name)
	{
		// White is returned both for an unknown name and for an element of none of the three color
		// types, so these cases read as alpha 1.
		if (this.SetUI(UI_Name) == false)
			return Color.white;

		if(this.IsNGUIWidget(this._target))
		{
			return (this._target as UIWidget).color;
		}

		if(this.IsEZGUISpriteText(this._target))
		{
			return (this._target as SpriteText).color;
		}

		if(this.IsEZGUISpriteRoot(this._target))
		{
			return (this._target as SpriteRoot).color;
		}

		return Color.white;
	}

	//  ngui의 label 또는 sprite의 alpha값을 설정해준다.
	//  ㄴ배경에서 , 이펙트 페이드 인 아웃에서 alpha를 사용하기에 sprite를 사용한다.
	public void SetAlpha(string UI_Name, float alpha, bool setChild = false)
	{
		// Only alpha changes: each element's current RGB is read back and written again with the
		// new alpha. Panels are passed by name to EditUIPanelAlpha.
		Color color;
		if (this.SetUI(UI_Name) == false)
		{
			return;
		}

		if(this.IsNGUIPanel(this._target))
		{
			this.EditUIPanelAlpha(this._target.name, alpha);
		}
		else if(this.IsNGUIWidget(this._target))
		{
			color = (this._target as UIWidget).color;
			color.a = alpha;
			(this._target as UIWidget).color = color;
		}
		else if(this.IsEZGUISpriteText(this._target))
		{
			color = (this._target as SpriteText).color;
			color.a = alpha;
			(this._target as SpriteText).SetColor(color);
		}
		else if(this.IsEZGUISpriteRoot(this._target))
		{
			color = (this._target as SpriteRoot).color;
			color.a = alpha;
			(this._target as SpriteRoot).SetColor(color);
		}

		if (setChild == true)
		{
			Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
			for (int i = 0; i < childAry.Length; ++i)
			{
				if(this.IsNGUIPanel(childAry[i]))
				{
					this.EditUIPanelAlpha(childAry[i].name, alpha);
				}
				else if(this.IsNGUIWidget(childAry[i]))
				{
					color = (childAry[i] as UIWidget).color;
					color.a = alpha;
					(childAry[i] as UIWidget).color = color;
				}
				else if(this.IsEZGUISpriteText(childAry[i]))
				{
					color = (childAry[i] as SpriteText).color;
					color.a = alpha;
					(childAry[i] as SpriteText).SetColor(color);
				}
				else if(this.IsEZGUISpriteRoot(childAry[i]))
				{
					color = (childAry[i] as SpriteRoot).color;
					color.a = alpha;
					(childAry[i] as SpriteRoot).SetColor(color);
				}	
			}
		}
	}

	/// <summary>
	/// Both names must already be in _components, or nothing happens. The child is reparented and
	/// its local position, rotation and scale are reset, so it sits on the parent's origin and
	/// takes the parent's scale.
	/// </summary>
	public void Attach(string parentName, string childName)
	{
		if (this._components.ContainsKey(parentName) == false)
		{
			return;
		}

		Component parentComp = this._components[parentName];
		if (this._components.ContainsKey(childName) == false)
		{
			return;
		}

		Component childComp = this._components[childName];
		childComp.gameObject.transform.parent = parentComp.gameObject.transform;
		childComp.gameObject.transform.localPosition = Vector3.zero;
		childComp.gameObject.transform.localRotation = Quaternion.identity;
		childComp.gameObject.transform.localScale = Vector3.one;
	}

	public void HideAll()
	{
		// Each registered element that is active in the hierarchy has its current alpha saved in
		// _hero_timeStop, is faded to 0, and has its TrailRenderer disabled. A key already in
		// _hero_timeStop is skipped, so a second HideAll cannot overwrite a saved alpha of 0.8
		// with the 0 it set itself.
		foreach (string key in this._components.Keys)
		{
			// null 체크한다.
			if (this._components[key] == null)
			{
				continue;
			}
			if (this._components[key].gameObject == null)
			{
				continue;
			}
			if (this._components[key].gameObject.activeInHierarchy == false)
			{
				continue;
			}
			if (this._hero_timeStop.ContainsKey(key) == true)
			{
				continue;
			}

			// The saved alpha comes from GetColor, which gives 1 for elements without a color
			// type.
			this._hero_timeStop.Add(key, this.GetColor(key).a);
			this.SetAlpha(key, 0.0f);

			TrailRenderer trail = (TrailRenderer)this._components[key].gameObject.GetComponent(typeof(TrailRenderer));

			if (trail != null)
			{
				trail.enabled = false;
			}
		}
	}
	/// <summary>
	/// Coroutine form of ActiveAll: it waits delay seconds first and runs only when passed to
	/// StartCoroutine.
	/// </summary>
	public IEnumerator ActiveAll(float delay)
	{
		yield return new WaitForSeconds(delay);
		this.ActiveAll();
	}
	public void ActiveAll()
	{
		// Alpha is restored by name even if the key has since left _components, because only the
		// trail step needs the component. Clearing the dictionary at the end lets the next HideAll
		// record fresh values.
		foreach (string key in this._hero_timeStop.Keys)
		{
			this.SetAlpha(key, this._hero_timeStop[key]);

			if (this._components.ContainsKey(key) == false)
			{
				continue;
			}

			TrailRenderer trail = (TrailRenderer)this._components[key].gameObject.GetComponent(typeof(TrailRenderer));

			if (trail != null)
			{
				trail.enabled = true;
			}
		}
		this._hero_timeStop.Clear();
	}

	/// <summary>
	/// Stores position, scale and color under ui.name with Dictionary.Add, which throws if a second
	/// element has the same name. A UIPanel is stored as white RGB with the panel's alpha, and a
	/// component of any other type is stored as white.
	/// </summary>
	public void AddOriginalUIInfo(Component ui)
	{
		if(this.IsNGUIPanel(ui))
		{
			this._originalUIInfo.Add(ui.name, new COriginalUIInfo(	ui.transform.localPosition,
														ui.transform.localScale,
                                                        new Color(1.0f, 1.0f, 1.0f, (ui as UIPanel).alpha)));
		}
		else if(this.IsNGUIWidget(ui))
		{
			this._originalUIInfo.Add(ui.name, new COriginalUIInfo(	ui.transform.localPosition,
														ui.transform.localScale,
														(ui as UIWidget).color));
		}
		else if(this.IsEZGUISpriteText(ui))
		{
			this._originalUIInfo.Add(ui.name, new COriginalUIInfo(  ui.transform.localPosition,
														ui.transform.localScale,
														(ui as SpriteText).Color));
		}
		else if(this.IsEZGUISpriteRoot(ui))
		{
			this._originalUIInfo.Add(ui.name, new COriginalUIInfo(  ui.transform.localPosition,
														ui.transform.localScale,
														(ui as SpriteRoot).Color));
		}
		else
		{
			this._originalUIInfo.Add(ui.name, new COriginalUIInfo(  ui.transform.localPosition,
														ui.transform.localScale,
														Color.white));
		}
	}

	public void InitUIPosZ(ref Dictionary<string, float> orgPosZ, Component UI_parent)
    {
	}

	/// <summary>
	/// Returns null when the name was never recorded.
	/// </summary>
	private COriginalUIInfo GetOriginalUIInfo(string UI_Name)
	{
		if(this._originalUIInfo.ContainsKey(UI_Name))
		{
			return this._originalUIInfo[UI_Name];
		}
		else
		{
			return null;
		}
	}

	public Vector3 GetOriginalUIPosition(string UI_Name)
	{
		if(this._originalUIInfo.ContainsKey(UI_Name))
		{
			return this._originalUIInfo[UI_Name]._position;
		}
		else
		{
			return Vector3.zero;
		}
	}

	/// <summary>
	/// A missing name gives Vector3.zero rather than Vector3.one, and RevertOriginalScale applies
	/// that value as it is.
	/// </summary>
	public Vector3 GetOriginalUIScale(string UI_Name)
	{
		if(this._originalUIInfo.ContainsKey(UI_Name))
		{
			return this._originalUIInfo[UI_Name]._scale;
		}
		else
		{
			return Vector3.zero;
		}
	}

	public Color GetOriginalUIColor(string UI_Name)
	{
		if(this._originalUIInfo.ContainsKey(UI_Name))
		{
			return this._originalUIInfo[UI_Name]._color;
		}
		else
		{
			return Color.white;
		}
	}

	/// <summary>
	/// Returns how long the element's tweens take to finish: the largest delay + duration among all
	/// UITweeners in its hierarchy, inactive ones included. Tweens of (delay 0.5, duration 1) and
	/// (0, 2) give 2.0; with no tweeners the result is 0.
	/// </summary>
	public float GetTweenTime(string UI_Name)
	{
		if (this.SetUI(UI_Name) == false)
			return 0.0f;

		float time = 0.0f;
		Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
		for (int i = 0; i < childAry.Length; ++i)
		{
			if (this.IsUITweenerType(childAry[i]) == true)
			{
				UITweener utween = (childAry[i] as UITweener);
				if (time < utween.delay + utween.duration)
					time = utween.delay + utween.duration;
			}
		}

		return time;
	}

	public void EnableSelfTweener(string UI_Name, bool enable)
	{
		// 자기자신의 Tweener만 끄고/키기 위함
		if (this.SetUI(UI_Name) == false)
		{
			return;
		}

		// GetComponents reads only the target's own object, so tweeners on children are untouched.
		// Each tweener found is reset, passed the same flag through Play, and then enabled or
		// disabled.
		UITweener[] utweens = this._target.GetComponents<UITweener>();
		for(int i = 0; i < utweens.Length; ++i)
		{
			if (utweens[i] != null)
			{
				utweens[i].Reset(false);
				utweens[i].Play(enable);
				utweens[i].enabled = enable;
			}
		}
	}

	public void SetTweenerEnable(string UI_Name, bool enable)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		// Applies the same Reset, Play and enable steps as EnableSelfTweener to every tweener in
		// the hierarchy, inactive children included.
		Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
		for (int i = 0; i < childAry.Length; ++i)
		{
			if (this.IsUITweenerType(childAry[i]) == true)
			{
				UITweener tween = (childAry[i] as UITweener);
				tween.Reset(false);
				tween.Play(enable);
				tween.enabled = enable;
			}
		}
	}

	public void SetTweenerStyle(string UI_Name, UITweener.Style style)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		// Sets the style on every tweener below the element, inactive children included.
		Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
		for (int i = 0; i < childAry.Length; ++i)
		{
			if (this.IsUITweenerType(childAry[i]) == true)
			{
				UITweener tween = (childAry[i] as UITweener);
				tween.tweenStyle = style;
			}
		}
	}

	public void DestroyTweenType(string UI_Name, System.Type type)
	{
		if (this.SetUI(UI_Name) == false)
			return;

		Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
		for (int i = 0; i < childAry.Length; ++i)
		{
			// Matching is on the exact type, so components of a subclass of type are kept.
			// Object.Destroy defers removal until after the current frame's update, so the tweens
			// still exist for the rest of this frame.
			if (childAry[i].GetType() == type)
			{
				UITweener tween = (childAry[i] as UITweener);
				UnityEngine.Object.Destroy(tween);
			}
		}
	}

	//  화면 전환과 동시에 로딩화면을 띄운다.
	public IEnumerator LoadScene(string levelName, float time = 0.0f)
	{
		// Waits time seconds, then stops early whenever CDefine.DV() returns false.
		yield return new WaitForSeconds(time);

		if (!CDefine.DV())
			yield break;
		// Before the scene changes, touches are reset, the game UI is hidden, and the server
		// buffer callback is set to null, so the current screen's handler is no longer called with
		// server data.
		CSingleton<CTouchManager>.Instance.ResetTouch();
		CSingleton<CGameUIManager>.Instance.HideGameUI();
		CSingleton<CClient>.Instance.Cb_OnBufferReceivedFromServer = null;

		// 원격레벨 : AddressableAsset없이 레벨로딩
		bool preAsync = CMiscManager.Instance.addressablePreLoadLevel(levelName);

		// DV is checked again after the preload call. The loading screen is shown only when
		// addressablePreLoadLevel returned false.
		if (!CDefine.DV())
			yield break;
		// AddressableAsset를 미리 로딩하지 않았으면 로딩화면 사용
		if (!preAsync)
			this.LoadingScene();
	}

	protected void EH_btn_Quit_OK()
	{
		Application.Quit();
	}

	/// <summary>
	/// Being virtual, this handler can be overridden; here it loads the main menu, just as
	/// EH_btn_GoMain does.
	/// </summary>
	protected virtual void EH_btn_GoBack()
	{
		this.StartCoroutine(this.LoadScene(CDefine.sceneMainMenu, 0.0f));
	}

	protected void EH_btn_GoMain()
	{
		this.StartCoroutine(this.LoadScene(CDefine.sceneMainMenu, 0.0f));
	}

	protected void EH_btn_GoSelectMission()
	{
		// The popup named "popup_upgrade_rarity_panel(Clone)" is removed before the load; the
		// life, gold and cash shop handlers below remove it too before building their popups.
		this.RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
		this.StartCoroutine(this.LoadScene(CDefine.sceneSelectMission, 0.0f));
	}

	protected void EH_btn_GoOption()
	{
		OptionManager.Instance.ShowOptionPopup(this);
	}

	protected void EH_btn_GoResult()
	{
		CDefine.DebugLog("EH_btn_GoResult");
		this.StartCoroutine(this.LoadScene(CDefine.sceneResult, 0.0f));
	}

	protected void EH_btn_GoReward()
	{
		// A pending clear reward goes to the reward scene; with none, the player goes to the scene
		// at CDefine.sceneInven.
		if(CSingleton<CClient>.Instance.m_Player.m_Info.GetClearMapReward(CSingleton<CClient>.Instance.mCurrentZone.nStageIndex) > 0)
		{
			CSingleton<CGlobalUI>.Instance.rewardType = CGlobalUI.E_REWARD_TYPE.REWARD_MISSION;
			this.StartCoroutine(this.LoadScene(CDefine.ksRewardFileName, 0.0f));
		}
		else
		{
			this.StartCoroutine(this.LoadScene(CDefine.sceneInven, 0.0f));
		}
	}

	protected void EH_btn_GoShopLife()
	{
		this.RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
		CShopPopupManager.Instance.BuildLifeShopPopup(this);
	}

	protected void EH_btn_GoShopGold()
	{
		this.RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
		CShopPopupManager.Instance.BuildGoldShopPopup(this);
	}

	protected void EH_btn_GoShopCash()
	{
		this.RemovePopupUI("popup_upgrade_rarity_panel(Clone)");
		CShopPopupManager.Instance.BuildCashShopPopup(this);
	}

	protected void EH_btn_GoShopGacha()
	{
		// Sets rewardType before loading the reward scene, as EH_btn_GoReward does with
		// REWARD_MISSION.
		CSingleton<CGlobalUI>.Instance.rewardType = CGlobalUI.E_REWARD_TYPE.REWARD_GACHA;
		this.StartCoroutine(this.LoadScene(CDefine.ksRewardFileName, 0.0f));
	}

	protected void EH_btn_BuyOK(System.Object data)
	{
		// data is passed unchanged to CShopPopupManager together with this CUI.
		CShopPopupManager.Instance.SendPacketByType(this, data);
	}

	protected void EH_btn_GoInvenBow()
	{
		this.StartCoroutine(this.LoadScene(CDefine.sceneInven, 0.0f));
	}

	protected void EH_btn_GoQuestBasic()
	{
		CQuestPopup.instance.Init(this);
	}

	protected void EH_btn_QuestReward(System.Object data)
	{
		// data must be the clicked GameObject. Its name is looked up through GetUIData, and the
		// stored value must be a boxed int, because the unboxing cast throws on null or on any
		// other type.
		CQuestPopup.instance.SendQuestReward((int)GetUIData(((GameObject)data).name));
	}

	protected void EH_btn_ShowLeaderBoard()
	{
		AccountManager.Instance.ShowLeaderboardUI();
	}

	protected void EH_btn_ShowAchievements()
	{
		AccountManager.Instance.ShowAchievementsUI();
	}

	protected void EH_btn_Kakao_Friend()
	{
		CFriendKakao.Instance.ShowKakaoFriendsPopup();
	}
}

/*
 * Toolbar button set up from a scene group by InitView. InitView sets the icon, title, button type
 * and published flag. Access comes from a purchase receipt or the group's demo flag, and drives
 * the lock and coming-soon icons. A click on an unpublished item shows an alert. An accessible
 * item fires an LMS or game start command named after this GameObject. Otherwise the lock icon
 * shakes and the purchase dialog opens.
 */
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Media.Sound;
using App.EvneMex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using App.Comp;
using DG.Tweening;
using App.Dm;

using Assets.Scripts.Mdl.MapMenu.MapMenuComps;
using Assets.Scripts.Mdl.MapMenu;
using TMPro;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
  public class RallarexToolbarBtn : MonoBehaviour, IPointerClickHandler {

    public bool isPublished;
    public GameObject comingSoonIcon;
    public Image icon;

    public Text label;
    public TextMeshProUGUI textMesh;
    public MapMenuButtonType buttonType;
    public string key;
    [HideInInspector] public bool accessible;

    public Image lockIcon;

    private void Start() {
    }

    internal void InitView(SceneGroupDm dm, Sprite icon, int index) {
      this.icon.sprite = icon;
      if (label) {
        label.text = dm.title;
      }
      else if (textMesh) {
        textMesh.text = dm.title;
      }

      if (dm.type == GroupType.Game) {
        buttonType = MapMenuButtonType.Game;

        // Game groups without params count as published; LMS groups always read their params.
        if (dm.groupParams != null) {
          isPublished = dm.GetParams<GameParams>().published;
        }
        else {
          isPublished = true;
        }
      }
      else {
        buttonType = MapMenuButtonType.Lms;
        isPublished = dm.GetParams<LmsBookParams>().published;
      }

      key = dm.name;
      // A receipt unlocks every button; otherwise only groups with demoEnable are accessible.
      if (PaymentDm.hasReceip) {
        accessible = true;
      }
      else {
        accessible = dm.guardedParams.demoEnable;
      }

      // The coming-soon icon shows only for accessible, unpublished items; when the item is not
      // accessible, the lock icon keeps its prefab state.
      if (accessible) {
        lockIcon.gameObject.SetActive(false);

        if (isPublished) {
          comingSoonIcon.SetActive(false);
        }
        else {
          comingSoonIcon.SetActive(true);
        }
      }
      else {
        comingSoonIcon.SetActive(false);

      }

      // On PC a help sound keyed by the group name is attached to the button.
      if (RallarexConfig.isPc) {
        gameObject.AddComponent<HelpSoundUIButtonComp>().soundKey = key;
      }

    }

    public void OnPointerClick(PointerEventData eventData) {
      // The publish check comes first, so unpublished items never start or open the purchase
      // dialog.
      if (!isPublished) {
        MessageBoxMed.ShowAlert(LangDm.ins.Lcl("coming_soon_click_desc"));
        return;
      }

      if (accessible) {
        if (buttonType == MapMenuButtonType.Lms) {
          // name is the GameObject name, which RallarexToolbarWindow sets to the group name after
          // InitView.
          Facade.ins.Fire(new LmsStartCommand() { lmsName = name });
        }
        else if (buttonType == MapMenuButtonType.Game) {
          Facade.ins.Fire(new GameStartCommand() { gameName = name });
        }
      }
      else {

        lockIcon.transform.DOShakeScale(1, 0.3f, 4);

        //Pop IAP
        IAPDialogTrigger trigger = new IAPDialogTrigger(null, null);
        trigger.GameTriggerAction();
      }
    }
  }
}

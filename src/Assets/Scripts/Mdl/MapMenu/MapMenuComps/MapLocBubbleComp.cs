/*
 * Animated label bubble shown over a map button or link button. Init reads the target's type and
 * publish state to choose the game, LMS or coming-soon label, then places and colours the title
 * from the target's bubble region. It ends with the bubble hidden and isAlive false. ActivateComp
 * grows the bubble vertically with a one-second OutBack tween. DeActivateComp shrinks it over one
 * second and deactivates the object when the tween completes. While no tween plays, Update swings
 * the inner rect back and forth and rotates the title more slowly. isAlive records the intended
 * visibility, and delayHideCor holds a pending delayed hide that ClearDelayHide can cancel.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Common.Extensions;
using App.EvneMex;
using App.EvneMex.Helpers;
using App.Dm;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
  public class MapLocBubbleComp : MonoBehaviour {
    public bool isAlive;
    public Text gameLabel;
    public Text lmsLabel;
    public Text targetNameLabel;
    public Image targetImg;
    public LmsName lmsName;
    public GameName gameName;

    public RectTransform rect;
    public RectTransform innerRect;

    public IMapMenuButton target;
    public CanvasGroup cg;

    Tweener mainTween;

    float rotSpeed ;
    public Image progressImg;
      public Text comingSoonLabel;
    public GameObject bubbleTitle;
    float rotDirection = 1f;
    /// <summary>
    /// Resets rotSpeed to 15 degrees per second each time Init runs.
    /// </summary>
    public void Init(IMapMenuButton item) {
      rotSpeed = 15;
      target = item;
      if(item is MapMenuButton) {
        MapMenuButton castedItem = item as MapMenuButton;
        if(castedItem.buttonType == MapMenuButtonType.Game) {
          gameName = castedItem.gameName;
          gameLabel.gameObject.SetActive( true );
          lmsLabel.gameObject.SetActive( false );
        }
        else {
          lmsName = castedItem.lmsName;
          gameLabel.gameObject.SetActive( false );
          lmsLabel.gameObject.SetActive( true );
        }

        // An unpublished target hides both type labels and shows the coming-soon label, overriding
        // the choice made just above.
        if ( castedItem.published ) {
          comingSoonLabel.gameObject.SetActive( false );
        }
        else {
          comingSoonLabel.gameObject.SetActive( true );
          gameLabel.gameObject.SetActive( false );
          lmsLabel.gameObject.SetActive( false );

        }
      }
      else {
        // Any target that is not a MapMenuButton must be a MapMenuLinkButton; link bubbles always
        // show the coming-soon label.
        MapMenuLinkButton castedItem = item as MapMenuLinkButton;
        gameLabel.gameObject.SetActive( false );

        comingSoonLabel.gameObject.SetActive( true );
          lmsLabel.gameObject.SetActive( false );

          // A link for a language other than the current one is switched off here.
          if (castedItem.lang != LangDm.ins.lang) {
            gameObject.SetActive( false );
          }
      }

      MapLocBubbleRegion region = target.GetBubbleRegion();

      string bubbleTextStr = target.GetTitle();

      targetNameLabel.text = bubbleTextStr.RallarexToUpper();

      // Without a region the title keeps its prefab position and colour.
      if (region) {
        

          RectTransform nameParent = targetNameLabel.transform.parent as RectTransform ;
          targetNameLabel.color = region.textColor;
        if(region.direction == BubbleTextDirection.Left) {
          // 140/1.6f is 87.5, so the title's parent sits 87.5 units left of centre and 14 down;
          // Right mirrors this to +87.5.
          nameParent.anchoredPosition = new Vector2( -140/1.6f, -14 );
        }
        else if(region.direction == BubbleTextDirection.Right) {
          nameParent.anchoredPosition = new Vector2( 140/1.6f, -14 );
        }
      }
      // Starting hidden and not alive lets the first ActivateComp run its full grow animation.
      isAlive = false;
      gameObject.SetActive( false );
    }
    /// <summary>
    /// Set only by DelayedDeActivateComp; cleared by ClearDelayHide or by DeActivateComp.
    /// </summary>
    public Coroutine delayHideCor;

    public void ClearDelayHide() {
      if(delayHideCor != null) {
        StopCoroutine( delayHideCor );
        delayHideCor = null;
      }
    }

    float rotAng = 0;
    float rotLabelAng = 0;
    private void Update() {
      // Looked up every frame, so a MapLocBubbleHolder must exist among the parents; its
      // isBubbleText flag decides whether the title shows.
      if(GetComponentInParent<MapLocBubbleHolder>().isBubbleText) {
        bubbleTitle.SetActive(true);
      }
      else {
        bubbleTitle.SetActive( false );
      }
      if ( gameObject.activeSelf && mainTween != null) {

        // The wobble runs only once the scale tween has finished or been killed.
        if(!mainTween.IsActive() || !mainTween.IsPlaying()) {

          rotAng += (Time.deltaTime*rotSpeed)*rotDirection;

          // At 15 degrees per second the angle takes about 1.33 s to go from 0 past 20 and then
          // reverses, so it swings between roughly -20 and 20 degrees, overshooting by at most one
          // frame's step.
          if(rotAng < -20 && rotDirection == -1 ||rotAng > 20 && rotDirection == 1) {
            rotDirection *= -1;
          }
          Vector3 eulerAng = innerRect.eulerAngles;
          eulerAng.z = rotAng;
          innerRect.eulerAngles = eulerAng;

          // The title turns at one fifth of the speed in the same direction; starting from 0 it
          // swings about ±4 degrees.
          rotLabelAng += (Time.deltaTime*rotSpeed*.2f)*rotDirection;
          Vector3 eulerAngLbl = targetNameLabel.transform.parent.eulerAngles;
          eulerAngLbl.z = rotLabelAng;
          targetNameLabel.transform.parent.eulerAngles = eulerAngLbl;

        }
      }
    }

    void LoadImg(string key) {
      if(ResManager.ins != null) {
        BundleResDm dm = BundleUtils.GetBundleByName( "menu_toolbar" );
        if(dm != null) {
          Sprite sp = dm.LoadAsset<Sprite>( key );
          targetImg.sprite = sp;
        }
      }
    }

    /// <summary>
    /// Returns a world position: the region's when the target has one, otherwise the target's own.
    /// The holder converts it to screen space.
    /// </summary>
    public Vector2 GetTargetPos() {
      MapLocBubbleRegion region = target.GetBubbleRegion();
      if(region) {
        return region.transform.position;
      }

      return target.transform.position;
    }

    void Start() {
    
    }

    public void OnClick() {
      target.ButtonHitAction();
    }

    public void ActivateComp() {
      ClearDelayHide();
      // When the bubble is already alive, the call only cancels a pending hide.
      if ( isAlive ) { return; }
      isAlive = true;
      // A tween still running, such as a shrink, is killed so growth resumes from the current
      // scale; otherwise the height is reset to 0.01 so the bubble grows from flat.
      if ( mainTween != null && mainTween.IsActive() && mainTween.IsPlaying()) {
        mainTween.Kill();
      }
      else {
        rect.localScale = new Vector3( 1, .01f, 1 );
      }

      // Only the inner angle is reset; rotLabelAng and rotDirection keep their values.
      rotAng = 0;
        Vector3 eulerAng = innerRect.eulerAngles;
      eulerAng.z = 0;
      innerRect.eulerAngles = eulerAng;
      gameObject.SetActive( true );
      Sequence mainSeq = DOTween.Sequence();
      mainTween = rect.DOScaleY( 1, 1 ).SetEase( Ease.OutBack );
      mainSeq.Append( mainTween );
    }

    public void DelayedDeActivateComp() {
      ClearDelayHide();
      delayHideCor = StartCoroutine( DelayedDeActivateAction() );
    }

    IEnumerator DelayedDeActivateAction() {
      yield return new WaitForSeconds(.1f);
      DeActivateComp();
    }

    public void DeActivateComp() {
      // When the delayed coroutine calls this, it is finishing, so only the reference is dropped.
      if(delayHideCor != null) {
        delayHideCor = null;
      }
      if ( !isAlive ) { return; }
      isAlive = false;
      if ( mainTween != null && mainTween.IsActive() && mainTween.IsPlaying()) {
        mainTween.Kill();
      }
      else {
        rect.localScale = Vector3.one;
      }

      // Killing this tween before it ends, as ActivateComp does, skips OnComplete, so the object
      // stays active.
      mainTween = rect.DOScaleY( .1f, 1 ).SetEase( Ease.InBack ).OnComplete( () => {
        gameObject.SetActive( false );
      } );
    }


  }
}

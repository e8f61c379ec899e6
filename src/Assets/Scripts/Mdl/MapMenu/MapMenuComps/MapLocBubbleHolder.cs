/*
 * Creates one MapLocBubbleComp per active map button and per link button in the current language,
 * and keeps each bubble pinned over its target. Target world positions are turned into screen
 * points and scaled by scr.xScale to give anchored positions. Camera pinches switch bubbles on
 * below a zoom threshold and titles on below 70% of it. Each swipe or pinch repositions every
 * bubble and shows or hides it by whether it lies inside canvasRect. A 0.3 s coroutine, restarted
 * on each update, repeats that visibility check after movement stops. CheckClick forwards a touch
 * to the first visible bubble under it.
 */
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Mdl.MapMenu;
using App.Dm;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
  public class MapLocBubbleHolder : MonoBehaviour {
    public MapLocBubbleComp bubbleCompPrefab;
    public RectTransform canvasRect;
    public Camera cam;
    /// <summary>
    /// Stays null until InitComp runs; every loop checks for that.
    /// </summary>
    List<MapLocBubbleComp> bubbleList;
    public CameraPanAndZoom panner;
    /// <summary>
    /// When false, position updates move bubbles but never show them.
    /// </summary>
    bool isUsing;

    public FenbetoCanvasRect scr;

    float limitCamSize ;

    private void Awake() {

    }

    // Use this for initialization
    void Start() {

    }

    public void InitComp(List<MapMenuButton> buttonList, MapMenuLinkButton[] linkButtons) {
      bubbleList = new List<MapLocBubbleComp>();

      // Example: wordSizeHeight 100 gives a limit of 50, or 60 on PC. Bubbles turn on below that,
      // and titles below 35, or 42 on PC.
      limitCamSize = panner.wordSizeHeight*.5f;
      if ( RallarexConfig.isPc ) {
        limitCamSize = panner.wordSizeHeight * .6f;
      }

      // Without a prefab the list stays empty, and later position updates do nothing.
      if(!bubbleCompPrefab) {
        return;
      }

      foreach ( MapMenuButton item in buttonList ) {

        // Buttons inactive at this moment never get a bubble, even if enabled later.
        if(item.isActiveAndEnabled) {
          var bubble = Instantiate(bubbleCompPrefab, this.transform);
          bubble.Init(item);

          Vector2 bubblePos= RectTransformUtility.WorldToScreenPoint(cam, bubble.GetTargetPos());
          // Screen points are scaled so they can be compared with canvasRect's size in the
          // visibility checks.
          bubblePos *= scr.xScale;

          bubble.rect.anchoredPosition = bubblePos;
          bubbleList.Add(bubble);
        }
      }

      foreach ( MapMenuLinkButton item in linkButtons ) {
         if (item.lang == LangDm.ins.lang) {
          var bubble = Instantiate( bubbleCompPrefab, this.transform );
          bubble.Init( item );

          Vector2 bubblePos = RectTransformUtility.WorldToScreenPoint( cam, bubble.GetTargetPos() );
          bubblePos *= scr.xScale;

          bubble.rect.anchoredPosition = bubblePos;
          bubbleList.Add( bubble );
        }
      }

      // Only the template is hidden; the copies made above already hid themselves in Init.
      bubbleCompPrefab.gameObject.SetActive(false);
    }

    public void OnCamSwipe(Vector2 pos) {
      UpdateBubblePositions();
    }

    Coroutine visiblityCor;
    Coroutine updateCor;

    public bool isBubbleText;
    /// <summary>
    /// Repeats the bounds test on stored anchored positions and does nothing while isUsing is
    /// false.
    /// </summary>
    IEnumerator TriggerUpdateVisibility() {
      yield return new WaitForSeconds(0.3f);

      if(isUsing) {
        float width = canvasRect.rect.width;
        float height = canvasRect.rect.height;
        for ( int i = 0; i < bubbleList.Count; i++ ) {
          MapLocBubbleComp comp = bubbleList[i];

          Vector2 pos = comp.rect.anchoredPosition;

          // The bounds are inclusive: with a width of 1920, x equal to 1920 is inside and 1921 is
          // outside.
          if ( pos.x >= 0 && pos.y >= 0 && pos.x <= width && pos.y <= height ) {
            if ( !comp.isAlive ) {
              comp.ActivateComp();
            }
            else {
              comp.ClearDelayHide();
            }
          }
          else {
            if ( comp.isAlive ) {
              // The 0.1 s delay lets a bubble that comes straight back cancel its hide through
              // ClearDelayHide.
              comp.DelayedDeActivateComp();
            }
          }
        }
      }
    }

    void UpdateBubblePositions() {
      UpdateBubblePositionAction();
    }

    IEnumerator UpdateBubblePositionCor() {
      yield return new WaitForEndOfFrame();
      UpdateBubblePositionAction();
    }

    void UpdateBubblePositionAction() {
      if ( bubbleList != null && bubbleList.Count > 0 ) {
        float width = canvasRect.rect.width;
        float height = canvasRect.rect.height;
        for ( int i = 0; i < bubbleList.Count; i++ ) {
          MapLocBubbleComp comp = bubbleList[i];
          Vector2 bubblePos = RectTransformUtility.WorldToScreenPoint( cam, comp.GetTargetPos() );
          bubblePos *= scr.xScale;

          comp.rect.anchoredPosition = bubblePos;


          // Positions are updated even when unused, so bubbles appear in the right place once
          // enabled.
          if ( isUsing ) {


            if ( bubblePos.x >= 0 && bubblePos.y >= 0 && bubblePos.x <= width && bubblePos.y <= height ) {
              if ( !comp.isAlive ) {
                comp.ActivateComp();
              }
              else {
                comp.ClearDelayHide();
              }
            }
            else {
              if ( comp.isAlive ) {
                comp.DelayedDeActivateComp();
              }
            }
          }

        }
        // Restarting the coroutine means only the last update in a burst triggers the delayed
        // check.
        if ( visiblityCor != null ) {
          StopCoroutine( visiblityCor );
          visiblityCor = null;
        }

        visiblityCor = StartCoroutine( TriggerUpdateVisibility() );
      }
    }

    /// <summary>
    /// Example with a limit of 50: size 30 shows bubbles with titles, size 40 shows bubbles without
    /// titles, and size 55 hides every bubble. Above the limit isBubbleText keeps its last value.
    /// </summary>
    public void OnCamPinch(float oldScale, float newScale) {
      if ( cam.orthographicSize < limitCamSize ) {
        if ( !isUsing ) {
          isUsing = true;
        }

        if(cam.orthographicSize < limitCamSize*.7f) {
          isBubbleText = true;
        }
        else {
          isBubbleText = false;
        }

      }
      else {
        if ( isUsing ) {
          // Runs only on the transition out of use, so repeated pinches above the limit do not
          // re-hide.
          DeactivataBubbleComps();
        }
      }

      UpdateBubblePositions();

    }

    void DeactivataBubbleComps() {
      isUsing = false;
      if ( bubbleList != null ) {
        foreach ( MapLocBubbleComp comp in bubbleList ) {
          comp.DeActivateComp();
        }
      }
    }

    void ActivateBubbleComps() {
      isUsing = true;
      if ( bubbleList != null) {
        foreach ( MapLocBubbleComp comp in bubbleList ) {
          comp.ActivateComp();
        }
      }
    }

    /// <summary>
    /// Tests panner.touchPosition, not point, against each alive bubble's rect in list order and
    /// fires only the first match.
    /// </summary>
    public void CheckClick(Vector2 point) {
      Vector2 touchPos = panner.touchPosition;
      if ( isUsing && bubbleList != null ) {
        foreach ( MapLocBubbleComp comp in bubbleList ) {
          if(comp.isAlive) {
            if ( RectTransformUtility.RectangleContainsScreenPoint( comp.rect, touchPos, cam )) {
              comp.target.ButtonHitAction();
              break;
            }
          }
        }
      }
    }

  }
}

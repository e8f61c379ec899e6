/*
 * Shows a spinning loading indicator. It rotates every frame while active, fades its CanvasGroup
 * in or out over 0.1 seconds, and deactivates itself once a fade-out completes. Start leaves it
 * hidden and inactive, and isVisible makes repeated Show or Hide calls do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Sound
{
public class ClipCircleLoading: MonoBehaviour
{
    public CanvasGroup targetCg;
    public RectTransform rectComponent;
    public Image imageComp;
    public float rotateSpeed = 200f;
    public float openSpeed = 0.005f;
    public float closeSpeed = 0.01f;
    private bool up;
    private bool isVisible;

    void Start()
    {
        imageComp.fillAmount = 0f;
        targetCg.alpha = 0f;
        gameObject.SetActive(false);
    }

    void Update()
    {
        rectComponent.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
    }

    void changeSize()
    {
        var fillAmount = imageComp.fillAmount;
        if (fillAmount < 0.3f && up)
        {
            imageComp.fillAmount += openSpeed;
        }
        else if (fillAmount >= 0.3f && up)
        {
            up = false;
        }
        else if (fillAmount >= 0.02f && !up)
        {
            imageComp.fillAmount -= closeSpeed;
        }
        else if (fillAmount < 0.02f && !up)
        {
            up = true;
        }
    }

    public void ShowView()
    {
        if (isVisible)return;
        isVisible = true;
        gameObject.SetActive(true);
        // Killing running tweens stops a pending fade-out whose completion callback would
        // otherwise deactivate the object right after it is shown.
        targetCg.DOKill();
        targetCg.alpha = 0f;
        targetCg.DOFade(1f, 0.1f);
    }
    
    public void HideView()
    {
        if (!isVisible)return;
        isVisible = false;
        // Deactivation waits for the fade to finish, and Update stops rotating the indicator once
        // the object is inactive.
        targetCg.DOFade(0f, 0.1f).onComplete = () =>
        {
            gameObject.SetActive(false);
        };
    }
    
}   
}

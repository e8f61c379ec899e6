/*
 * Reacts to the pointer entering this object's 2D collider by playing a sound clip and spawning a
 * particle effect. The clip is loaded by clipName from the "sound_help_map_menu" bundle of the
 * current scene on first use, then cached in _clip. The effect is parented under particleParent
 * and placed at its origin when one is set. Otherwise it is parented under this object's parent
 * and moved to this object's world position.
 */
using App.EvneMex;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
  [RequireComponent(typeof(BoxCollider2D))]
  public class MapButtonHoverHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public ParticleSystem particlePref;
    public GameObject particleParent;

    public string clipName;
    public AudioSource _audioSource;
    AudioClip _clip;

    public void OnPointerEnter(PointerEventData eventData) {
      _audioSource.PlayOneShot(GetClip());
      OnEnterParticle();
      Debug.Log(" ....Dokundu ve Ses Caldi!!");
    }

    void OnEnterParticle() {
      Transform parent = this.transform.parent;

      if (particleParent != null) {
        parent = particleParent.transform;
      }

      // Instantiate clones the particle prefab, so a new effect object is added on every pointer
      // enter.
      var effect = Instantiate(particlePref, parent);
      if (particleParent == null) {
        effect.transform.position = this.transform.position;
      }
      else {
        effect.transform.localPosition = Vector3.zero;
      }

      // The prefab may be saved inactive, so the clone is switched on before Play.
      if (!effect.gameObject.activeSelf) {
        effect.gameObject.SetActive(true);
      }
      effect.Play();
    }

    public void OnPointerExit(PointerEventData eventData) {
      Debug.Log("Pointer Exit");
    }

    BundleResDm GetBunddle() {
      return SceneMediator.ins.currentSceneDm.GetBundle("sound_help_map_menu");
    }

    /// <summary>
    /// A failed load leaves _clip empty, so the next call tries the bundle again.
    /// </summary>
    public AudioClip GetClip() {
      if (!_clip) {
        _clip = GetBunddle().LoadAsset<AudioClip>(clipName);
      }

      return _clip;
    }
  }
}

/*
 * Holds one download-panel mediator per provider. It is created on first access of videoDownMed
 * and reused after that. The start and destroy hooks have empty bodies.
 */
using App.EvneMex;
using App.Dm;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.lmsComp
{
	public class LmsSharedAssetsProvider : MonoBehaviour
	{
		private RallarexSettingsMimetoDownPanelMed _vidDownloadPanelMed;

		private BundleResDm _targetBundleDm;


		// Start is called before the first frame update
		void Start()
		{
	
		}

		public RallarexSettingsMimetoDownPanelMed videoDownMed {
			get {
				// The mediator is created only on the first read, so its constructor's mediator
				// lookup runs once per provider.
				if (_vidDownloadPanelMed==null) {
					_vidDownloadPanelMed = new RallarexSettingsMimetoDownPanelMed();
				}
				return _vidDownloadPanelMed;
			}
		}

		public void DestroyProvider(){
		
		}
	}
}

/*
 * One audio file with the fragments cut from it; Destroy unlinks every fragment and drops the
 * list, so a second Destroy throws.
 */
using System.Collections.Generic;

namespace Lms.Elifba.EbSound
{
	public class EbSoundClusterDm
	{
		public string fileName;
		public List<EbSoundFragment> fragmentList;

		public EbSoundClusterDm(string _fileName)
		{
			fileName = _fileName;
			fragmentList = new List<EbSoundFragment>();
		}

		public void Destroy()
		{
			foreach (var item in fragmentList)
			{
				item.parent = null;
			}

			fragmentList.Clear();
			fragmentList = null;
		}
	}
}

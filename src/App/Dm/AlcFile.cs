/*
 * Plain record for a file's size, name, remote and local paths and version.
 */
namespace App.Dm {
	public class AlcFile {
		public long size;
		public string fileName;
		public string remotePath;
		public string localPath;
		public int version;
		public int existOnLocal;
	}
}

/*
 * Splits a path into directory, file name, extension and base name, and maps the extension to a
 * file type through FileTypes.TypeExtensions.
 */
using System.Collections.Generic;
using System.Linq;

namespace App.Dm {
	public class AlcFileInfo {

		public string path;
		public string extension;
		public string name;
		public string fullName;
		public string dirPath;
		public string fileType;

		public AlcFileInfo(string path) {
			// Slash normalising is skipped for URLs so the double slash after the scheme stays.
			if(!path.Contains("http:") && !path.Contains("https:")) {
				path = path.Replace("\\", "/");
				path = path.Replace("//", "/");
			}
			this.path = path;
			string temp = path;
			if(temp.Contains("/")) {

				List<string> l = temp.Split('/').ToList();
				temp = l.Last();
				l.RemoveAt(l.Count - 1);
				this.dirPath = string.Join("/", l.ToArray());
			}


			fullName = temp;

			// Only the last dot separates the extension: for "a.b.png" the extension is "png" and
			// the name is "a.b".
			if(temp.Contains('.')) {
				List<string> l = temp.Split('.').ToList();
				this.extension = l.Last();
				l.RemoveAt(l.Count - 1);
				temp = string.Join(".", l.ToArray());
				if(FileTypes.TypeExtensions.ContainsKey(this.extension)) {
					this.fileType = FileTypes.TypeExtensions[this.extension];
				}
			}

			this.name = temp;

		}
	}

}

/*
 * Small path helpers: one takes a file's name from a slash-separated path, and one makes sure a
 * file's parent directory exists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace App.Dm {
	public class FileFolderHelper {
		public static string GetFileName(string fileName, bool includeExtension = false) {
			string name = fileName;

			if(fileName.Contains("/")) {
				name = fileName.Split('/').Last();
			}
			// Drops only the last extension: "dir/a.b.txt" gives "a.b".
			if(!includeExtension && name.Contains('.')) {
				List<string> parts = name.Split('.').ToList();
				parts.RemoveAt(parts.Count - 1);
				name = string.Join(".", parts.ToArray());
			}

			return name;
		}

		public static void CheckAndCreateDir(string path) {
			// The directory part comes from AlcFileInfo, which turns backslashes into forward
			// slashes first.
			string dirPath = new AlcFileInfo(path).dirPath;
			if(!Directory.Exists(dirPath)) {
				UnityEngine.Debug.Log("dir create ediliyor " + dirPath);
				Directory.CreateDirectory(dirPath);
			}
		}
	}
}

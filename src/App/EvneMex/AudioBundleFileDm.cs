/*
 * Holds one audio entry read from an XML node: its title, owner, duration in seconds and a
 * relative path of the form rootPath/name.mp3. At construction it checks whether that relative
 * path exists under the app's persistent data folder. GetRemotePath maps the same relative path to
 * a remote URL, and OnDownloadEnd marks the file as present after a download. Setting currState or
 * isSelected forwards the change to the attached list item view, but only when targetView is set.
 */
using System.Xml;
using Assets.Scripts.App.Dm.DirDm;
using Assets.Scripts.Mdl.Media.Sound;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Utils;
using UnityEngine;
using System.IO;

namespace App.EvneMex
{
    public class AudioBundleFileDm
    {
        public string Title { get; private set; }
        public string Owner { get; private set; }
        public double Duration { get; private set; }

        /// <summary>
        /// After construction this holds only the text before the first dot of the name attribute.
        /// </summary>
        public string name;

        public bool existOnDisc { get; private set; }

        public string discPath { get; private set; }
        /// <summary>
        /// Relative path shared by discPath and GetRemotePath, so the local and remote locations
        /// always use the same name.
        /// </summary>
        private string partialPath;

        private const string extension = "mp3";

        private AudioState _currState;
        public AudioState currState
        {
            get
            {
                return _currState;
            }
            set
            {
                _currState = value;
                // With no view attached, the state is still stored and can be read back later.
                if (targetView)
                {
                    targetView.AudioStateUpdated(value);
                }
            }
        }

        public Assets.Scripts.Mdl.MusicBox.MBUI.MusicBoxListItem targetView;

        public AudioBundleFileDm(XmlNode xmlNod, string rootPath)
        {
            _currState = AudioState.Idle;
            name = xmlNod.Attributes["name"].ValueNN();

            // Split keeps only the first segment, so "intro.v2.mp3" becomes "intro" and the path
            // becomes rootPath/intro.mp3.
            if (name.Contains("."))
            {
                var b = name.Split('.');
                name = b[0];
            }
            Title = xmlNod.Attributes["title"].ValueNN();
            Owner = xmlNod.Attributes["owner"].ValueNN();
            Duration = UnitUtils.GetTimeFromPlayerTime(xmlNod.Attributes["duration"].Value).TotalSeconds;

            partialPath = rootPath + "/" + name + ".mp3";

            discPath = Path.Combine(Application.persistentDataPath, this.partialPath);

            // Checked only once, here; after that only OnDownloadEnd changes it.
            existOnDisc = File.Exists(discPath);
        }

        /// <summary>
        /// Formats the duration as minutes:seconds. For Duration 125, the minutes are floor(125/60)
        /// = 2 and the remainder is 5, padded to "05", giving "2:05". The seconds keep any
        /// fraction, so 125.5 gives "2:05.5".
        /// </summary>
        public string DurationText()
        {
            double second = (Duration % 60);
            string s = "" + (int)System.Math.Floor((double)(Duration / 60f)) + ":";
            if (second < 10)
            {
                s = s + "0";
            }
            s = s + second;
            return s;
        }

        public string GetRemotePath()
        {
            return AlcUrlProvider.GetVideoPath(partialPath);
        }

        private bool _isSelected;
        public bool isSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                // Attaching a view does not replay the current selection; only later assignments
                // reach it.
                if (targetView)
                {
                    if (_isSelected)
                    {
                        targetView.AddSelection();
                    }
                    else
                    {
                        targetView.RemoveSelection();
                    }
                }
            }
        }

        public void OnDownloadEnd()
        {
            existOnDisc = true;
        }

        /// <summary>
        /// Returns "Title - Owner", or just the Title when Owner is null, empty or whitespace.
        /// </summary>
        public string GetFullText()
        {
            string text = this.Title;
            if (!string.IsNullOrWhiteSpace(this.Owner))
            {
                text = text + " - " + this.Owner;
            }
            return text;
        }
    }
}

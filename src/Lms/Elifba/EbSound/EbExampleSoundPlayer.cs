/*
 * Drives an EbListSoundPlayer for an example page whose items may have a teacher sound, a children
 * sound or both. UpdatePlayList builds the list for the current speaker mode, interleaved per
 * example as teacher then children. With both, the teacher clip of an example chains to its
 * children clip, and soundCompleteEvent reports the example index only after the second clip. Play
 * takes an example index and converts it to a list index. The speaker and play modes are static,
 * so all instances share them, and InitModel resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Events.CommonUnityEvents;
using UnityEngine;

namespace Lms.Elifba.EbSound
{
  public class EbExampleSoundPlayer : MonoBehaviour
  {
    public EbListSoundPlayer player;
    private bool _autoPlayFlag = true;

    private EbExamplePageModel pageModel;

    public bool hasTeacherSound;

    private bool hasChildrenSound;
    private List<string> playList;
    private bool hasPairSounds;

    public static EbSpeakerMode currSpeakerMode = EbSpeakerMode.teacher_children;
    public static EbSoundPlayMode currSoundPlayMode = EbSoundPlayMode.PlayAll;
    public IntEvent soundCompleteEvent;

    public void InitModel(EbExamplePageModel pageModel)
    {
      this.pageModel = pageModel;

      hasTeacherSound = pageModel.vars.soundModeList.Contains(EbSpeakerMode.teacher);
      hasChildrenSound = pageModel.vars.soundModeList.Contains(EbSpeakerMode.children);


      player.soundDelayHolder = pageModel.vars.soundDelay;

      if (hasChildrenSound && hasTeacherSound)
      {
        currSpeakerMode = EbSpeakerMode.teacher_children;
      }
      else if (hasChildrenSound)
      {
        currSpeakerMode = EbSpeakerMode.children;
      }
      else
      {
        currSpeakerMode = EbSpeakerMode.teacher;
      }


      currSoundPlayMode = EbSoundPlayMode.PlayAll;

      UpdatePlayList();

      player.onSoundCompleted.AddListener(OnSoundCompleted);

      player.autoPlay = false;

      // A new event replaces the old one, so listeners added before InitModel are lost.
      soundCompleteEvent = new IntEvent();
    }

    public void UpdatePlayList()
    {
      var preCount = 0;
      var preIndex = player.currIndex;
      if (playList != null)
      {
        preCount = playList.Count;
      }

      List<string> teacherList = null;
      List<string> childrenList = null;

      playList = new List<string>();
      var _hasTeacherSound = hasTeacherSound;
      var _hasChildrenSound = hasChildrenSound;

      // The speaker mode can switch off one side even when the page has it.
      if (_hasChildrenSound && currSpeakerMode == EbSpeakerMode.teacher)
      {
        _hasChildrenSound = false;
      }


      if (_hasTeacherSound && currSpeakerMode == EbSpeakerMode.children)
      {
        _hasTeacherSound = false;
      }

      var indexRange = 0;
      if (_hasTeacherSound)
      {
        teacherList = pageModel.GetExampleTeacherSoundPlayList();
        indexRange = teacherList.Count;
      }

      if (_hasChildrenSound)
      {
        childrenList = pageModel.GetExampleChildrenSoundPlayList();
        // With both sides, indexRange comes from the children list, so the teacher list needs at
        // least that many entries.
        indexRange = childrenList.Count;
      }

      for (var i = 0; i < indexRange; i++)
      {
        if (_hasTeacherSound)
        {
          playList.Add(teacherList[i]);
        }

        if (_hasChildrenSound)
        {
          playList.Add(childrenList[i]);
        }
      }

      if (_hasChildrenSound & _hasTeacherSound)
      {
        hasPairSounds = true;
      }
      else
      {
        hasPairSounds = false;
      }


      // When the list length changes, the position is mapped between paired and single lists:
      // going from 6 to 3 entries turns index 3 into 1, and going from 3 to 6 turns 1 into 2.
      if (playList.Count != preCount && preCount != 0)
      {
        if (playList.Count > preCount)
        {
          player.currIndex = preIndex * 2;
        }
        else
        {
          player.currIndex = preIndex / 2;
        }
      }

      player.playList = playList;
    }

    public bool autoPlayFlag
    {
      get { return _autoPlayFlag; }
      set { _autoPlayFlag = value; }
    }

    private void OnSoundCompleted(string name)
    {
      // IndexOf takes the first match, so a repeated name reports its first position.
      var index = playList.IndexOf(name);
      // In a paired list, index 3 is example 1's children clip and is odd, so the event gets 1;
      // index 2 is even, so PlayNextItem queues index 3 after the delay.
      if (!hasPairSounds || index % 2 == 1)
      {
        if (hasPairSounds)
        {
          var div = Math.Floor((index) / (double) 2);
          soundCompleteEvent.Invoke((int) div);
        }
        else
        {
          soundCompleteEvent.Invoke(index);
        }
      }
      else if (index < playList.Count - 1)
      {
        player.PlayNextItem();
      }
    }

    private void Start() { }


    public void Play(int index)
    {
      var calcIndex = index;
      if (hasPairSounds)
      {
        // With pairs, Play(1) starts list index 2, which is example 1's teacher clip.
        calcIndex = index * 2;
      }

      player.Play(calcIndex);
    }
  }
}

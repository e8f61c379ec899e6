/*
 * Closes the video screen by firing a scene command that loads the defined previous scene; the
 * string passed in is not read.
 */
using App.EvneMex;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Media.Video.VideoUI;
using UnityEngine;
namespace Assets.Scripts.Mdl.Media.Video
{
    public class VideoUICanvas : MonoBehaviour
    {
        public void CloseScreen(string command)
        {
            Facade.ins.Fire(new SceneCommand()
            {
                action = SceneAction.LoadDefinedPrevScene
            });
        }
    }
}

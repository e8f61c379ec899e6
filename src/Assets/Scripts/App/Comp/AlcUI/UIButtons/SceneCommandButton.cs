/*
 * On pointer click, fires the assigned SceneCommand through Facade.ins. A LoadGame action is first
 * converted into a GameStartCommand whose gameName is the command's groupKey. With no command,
 * nothing fires.
 */
using App.Dm;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.App.Comp.AlcUI.UIButtons
{
    public class SceneCommandButton : MonoBehaviour, IPointerClickHandler
    {

        public Assets.Scripts.App.Commands.SceneCommand command;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (command != null)
            {
                if (command.action == SceneAction.LoadGame)
                {
                    global::App.EvneMex.Facade.ins.Fire(new Scripts.App.Commands.GameStartCommand() { gameName = command.groupKey });
                }
                else
                {
                    global::App.EvneMex.Facade.ins.Fire(command);
                }
            }
        }
    }
}

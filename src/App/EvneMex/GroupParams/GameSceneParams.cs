/*
 * Holds parameters for game scene groups, adding nothing to GroupParamsBase.
 */
namespace App.EvneMex.GroupParams
{
    public class GameSceneParams : GroupParamsBase
    {
    }
}

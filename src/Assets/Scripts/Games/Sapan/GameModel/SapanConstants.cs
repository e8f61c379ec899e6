/*
 * Declares a class that holds one public string constant for the Sapan game model.
 */
namespace Assets.Scripts.Games.Sapan.GameModel {
  public class SapanConstants {

    public const string foo = "";

  }
}

/*
 * Sea animal identifiers with values stepping by 100, from SeaStar 100 to GreenFish 600.
 */
namespace Assets.Scripts.Games.HamHam.gameModel {
    public enum SeaAnimalName {
        SeaStar = 100,
        Shark = 200,
        RedFish = 300,
        YellowFish = 400,
        PurpleFish = 500,
        GreenFish = 600

    }
}

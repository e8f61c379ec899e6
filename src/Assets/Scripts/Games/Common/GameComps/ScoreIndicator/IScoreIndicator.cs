namespace Assets.Scripts.Games.Common.GameComps.ScoreIndicator
{
    /// <summary>
    /// Marks a view that shows the running game score.
    /// </summary>
    public interface IScoreIndicator
    {
    }
}

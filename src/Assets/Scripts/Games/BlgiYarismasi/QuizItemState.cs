namespace Assets.Scripts.Games.BlgiYarismasi
{
    /// <summary>
    /// State of one quiz item; a newly selected item starts as Passive.
    /// </summary>
    public enum QuizItemState
    {
        Passive
    }
}

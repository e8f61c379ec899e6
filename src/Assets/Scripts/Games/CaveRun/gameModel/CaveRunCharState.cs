namespace Assets.Scripts.Games.CaveRun.gameModel {
    /// <summary>
    /// Values are implicit from 0; inserting a member earlier shifts Jump's value.
    /// </summary>
    public enum CaveRunCharState {
        Run,
        Idle,
        RunFast,
        HitCommon,    // when hit common moster(skeleton)
        HitFire,      // when fire(efsun) when exit lamp or equipment(ring) exist
        HitIce,       // when ice(buz) when exit lamp or equipment(ring) exist
        Fall,         // when enter hole or something else
        Jump,
    }
}

namespace ScoringSystem
{
    /// <summary>
    /// The int values index the lists of five per-type counters and the TargetsHit metrics rows,
    /// so the order must stay: easy, medium, hard, negative, not a target.
    /// </summary>
    public enum ETargetType
    {
        ETT_Positive_Easy,
        ETT_Positive_Medium,
        ETT_Positive_Hard,
        ETT_Negative_Any,
        ETT_NotATarget
    }

    /// <summary>
    /// The int values index the Turrets metrics rows.
    /// </summary>
    public enum ETurretDamage
    {
        ETD_NULL,
        ETD_NotDamaged,
        ETD_TurretBullet,
        ETD_TurretFlame
    }

    /// <summary>
    /// The int values index the per-event counters and the EventBonuses metrics rows, by difficulty.
    /// </summary>
    public enum EEventType
    {
        EET_Easy,
        EET_Medium,
        EET_Hard
    }
}

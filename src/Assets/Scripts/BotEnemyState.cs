public enum BotEnemyState
{
    IDLE,
    ATTACK,
    RUN,
    DEAD
}

public enum BotAllyState
{
    IDLE,
    FOLLOW,
    ATTACK,
    DEAD
}

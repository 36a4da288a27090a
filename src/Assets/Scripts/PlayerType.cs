/// <summary>
/// Names the two heroes; Scenes builds five armored players for each.
/// </summary>
public enum PlayerType
{
    Bimly = 0,
    Korin = 1
}

/// <summary>
/// The best result of one song: stars (0 to 3) and score.
/// </summary>
public class SongResultData
{
    public int id;
    public int star;
    public int score;
}

/// <summary>
/// Score to add to the HUD's totals; negative takes a parcel's score back.
/// </summary>
public class AddScoreMessage
{
    public int score { get; }

    public AddScoreMessage(int score)
    {
        this.score = score;
    }
}

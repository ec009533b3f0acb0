/// <summary>
/// Serializable, so Unity's inspector and JsonUtility can hold it.
/// </summary>
[System.Serializable]
public class Currency
{
    public enum NAME { TICKET, CANDY }
    // Workshop's name for NAME; same values, so one casts to the other.
    public enum TYPE { TICKET, CANDY }

    public NAME name;
    public int  value;
}

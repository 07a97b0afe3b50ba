/// <summary>
/// Holds one post's worth of score rows for the server's score path.
/// </summary>
public class EPDataForPostScore : EPDataForPost
{
}

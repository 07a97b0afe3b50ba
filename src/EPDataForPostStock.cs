/// <summary>
/// Holds one post's worth of stocked rows for the server's stock path.
/// </summary>
public class EPDataForPostStock : EPDataForPost
{
}

/// <summary>
/// Something the player can set off with the action button while it is the player's Activator.
/// </summary>
public interface Actuable
{
    void Actuate();
}

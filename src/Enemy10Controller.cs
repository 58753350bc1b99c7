/// <summary>
/// Melee enemy that fights as Enemy1 does; its strike's hit box is an Enemy10AttackTrigger, which hands
/// the player it touches to TriggerEnter.
/// </summary>
public class Enemy10Controller : Enemy1Controller
{
}

using UnityEngine;

//This enum tells the action a player should take when he encounters a opponent
public enum PowerDecision
{
    //Player shoots an equal power to its single power and moving forward
    ShootInstant,
    //Player waits till opponent encounters a trap and shoots
    WaitAndShoot,
    //Player retains his power, mostly because of the proximity of the power with the player 
    //and the opponents. It is better to jump and shoot from there
    Retain,
    //Player jumps to more safer place and then shoots at the opponent
    //the idea is to hit the opponent soon or bother him enough to take a longer route or lose time doing
    //so that the player is left free.
    JumpAndShoot,
}

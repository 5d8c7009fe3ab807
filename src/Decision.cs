using UnityEngine;

//This enum tells the decisions the player take when he has multiple options to move
[System.Serializable]
public enum Decision 
{
    //The player jumps at the perfect time and some times jumps before the platform breaks
    Perfect,
    //The player takes a longer route jumping before the platform
    Early,
    //In this case the player misses the only platform to which he can jump, as he jumps out of time
    Missed,
}

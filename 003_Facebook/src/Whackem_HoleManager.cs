/*
 * Singleton that hands out a random unused hole and marks it used; it returns null when every hole
 * is taken or the array is empty.
 */
using UnityEngine;

public class Whackem_HoleManager : MonoBehaviour {

    public whackem_hole[] holes;
    public static Whackem_HoleManager instance;

    public void Awake()
    {
        instance = this;
    }

    public whackem_hole GetRandomFreeHole() {
        if (ThereAreHolesFree())
        {
            return FindRandomFreeHole();
        }
        else {
            return null;
        }
    }

    private bool ThereAreHolesFree() {
        foreach (whackem_hole hole in holes)
        {
            if (!hole.isBeingUsed)
                return true;
        }

        return false;
    }

    private whackem_hole FindRandomFreeHole() {
        bool randomHoleFound = false;
        whackem_hole randomHole = null;
        // Picks random indices until it finds a free hole, and the earlier check guarantees one
        // exists, so the loop ends. The caller owns the hole until isBeingUsed is cleared, as
        // DestroyMeNow does.
        while (!randomHoleFound)
        {
            randomHole = holes[Random.Range(0, holes.Length)];
            if (!randomHole.isBeingUsed) { 
                randomHoleFound = true;
                randomHole.isBeingUsed = true;
            }
        }
        return randomHole;
    }
}

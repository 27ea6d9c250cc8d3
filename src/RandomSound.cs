/*
 * Picks random clips from a normal array and a comedy array. Sound chooses the comedy set while a
 * replay plays and the normal set otherwise, and RndSound draws from both arrays as one pool.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RandomSound
{
    public AudioClip[] Sounds;
    public AudioClip[] ComedySounds;

    // returns a random sound
    public AudioClip Sound
    {
        get
        {
            if (Replay.Playing)
            {
                return ComedySound;
            }
            
            return NormalSound;
        }
    }

    public AudioClip NormalSound
    {
        get
        {
            // An empty array yields a null clip, and callers must handle that.
            if (Sounds.Length == 0)
            {
                return null;
            }

            return Sounds[UnityEngine.Random.Range(0, Sounds.Length)];
        }
    }

    public AudioClip ComedySound
    {
        get
        {
            if (ComedySounds.Length == 0)
            {
                return null;
            }

            return ComedySounds[UnityEngine.Random.Range(0, ComedySounds.Length)];
        }
    }

    public AudioClip RndSound
    {
        get
        {
            // The index covers both arrays, comedy first; with 2 comedy and 3 normal clips, rnd
            // ranges over 0 to 4, and rnd 3 maps to Sounds[1].
            int rnd = UnityEngine.Random.Range(0, ComedySounds.Length + Sounds.Length); // combine arrays

            if (rnd >= ComedySounds.Length)
            {
                rnd = rnd - ComedySounds.Length;
                return Sounds[rnd];
            } 
            
            return ComedySounds[rnd];
        }
    }
}

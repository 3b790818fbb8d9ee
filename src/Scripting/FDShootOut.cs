/*
 * Holds a score counter that other code reaches through a static instance set in Awake.
 */
using UnityEngine;

public class FDShootOut : MonoBehaviour
{
    public static FDShootOut instance;

    public int m_scoreIncrementor;

    void Awake()
    {
        instance = this;
    }
}

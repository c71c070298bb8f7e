using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a list of memory frames.
/// </summary>
public class RaidDeck : MonoBehaviour
{


	private List<RaidDeckMemoryFrame> m_FrameList;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The registry of NPC dinos that the roads check each step. The score game has none, so it
/// stays empty.
/// </summary>
public class NpcManager : MonoBehaviour
{
	public static NpcManager inst;

	public Dictionary<int, DinoControl> npcs = new Dictionary<int, DinoControl>();

	private void Awake()
	{
		inst = this;
	}
}

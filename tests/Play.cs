using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's world is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the scene of example/ and plays it as a player would.
/// </summary>
static class Play
{
	public static Scene Start(bool returning = true, int diamonds = -1, int seed = 7)
	{
		PlayerPrefs.DeleteAll();
		// A returning player has done the tutorial and holds diamonds.
		if (returning)
		{
			PlayerPrefs.SetInt("guide", 1);
			PlayerPrefs.SetInt("Diamond", diamonds < 0 ? 100 : diamonds);
		}
		return Scene.Build(seed);
	}

	public static void Wait(int steps)
	{
		for (int i = 0; i < steps; i++)
		{
			PlayerLoop.Step();
		}
	}

	public static DinoControl Dino => Game.dino;

	/// <summary>
	/// Hurts the player dino once for each of its hearts, as cars and walls do.
	/// </summary>
	public static void Die()
	{
		for (int i = 0; i < Game.dinoModel.maxHp; i++)
		{
			Dino.onHurt();
		}
	}

	public static float X => Game.dino.transform.position.x;

	public static T Field<T>(object target, string name)
		=> (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

	public static Road Road(int id) => Game.roadMap.Values.Cast<Road>().First(r => r.id == id);

	public static Car[] Cars(Road road, int type = Car.CAR_TYPE_CAR) => road.carMap.Values.Where(c => c.type == type).ToArray();

	/// <summary>
	/// Moves the farthest road ahead as the game recycles one, with the new id, and stands the
	/// player dino on it at x.
	/// </summary>
	public static Road StandOn(int id, float x)
	{
		Road road = Game.roadMap.Values.Cast<Road>().OrderBy(r => r.id).Last();
		road.transform.position = new Vector3(0f, -0.3f, id * DEF.JumpLength);
		road.clear();
		road.id = id;
		road.init(id * DEF.JumpLength);
		Dino.roadId = id;
		Dino.myRoad = road;
		Dino.transform.position = new Vector3(x, 0f, road.borny);
		return road;
	}

	/// <summary>
	/// Once the jump is in its falling half, puts a car of the road under the dino and waits for
	/// the landing.
	/// </summary>
	public static Car LandOn(Road road)
	{
		Wait(30);
		Car car = Cars(road)[0];
		car.transform.position = new Vector3(X, 0f, road.borny);
		for (int i = 0; i < 20 && Dino.myCar == null; i++)
		{
			Wait(1);
		}
		return car;
	}
}

/*
 * Plays the road rules: riding a car top and the combo it earns, cars, walls and the T-rex taking
 * hearts, an npc dying under a car, iron cars, heart, gold and diamond items, and the dino lane.
 * Play.StandOn reuses the farthest road under a chosen id, and cars are moved by hand onto the
 * dino, so each hit falls on a known step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests
{
	[Fact]
	public void CarTop_IsRidden_AnotherLanesCarAddsACombo_ThatTimesOut()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		s.Run("jump");
		Car first = Play.LandOn(Play.Road(1));
		Assert.Same(first, Play.Dino.myCar);
		Assert.Equal(0, s.game.combo);
		float x = Play.X;
		Play.Wait(10);
		// While riding, the dino moves by the car's speed on each of the 10 steps, checked to two
		// decimals.
		Assert.Equal(x + first.speed * 10, Play.X, 2);
		Assert.Equal(first.high, Play.Dino.transform.position.y);
		s.Run("jump");
		Car second = Play.LandOn(Play.Road(2));
		Assert.Same(second, Play.Dino.myCar);
		Assert.Equal(1, s.game.combo);
		Assert.Contains("combo=Comob x 1", s.ScreenLine());
		// After 130 steps the combo is back to 0, though the dino is still riding the second car.
		Play.Wait(130);
		Assert.Same(second, Play.Dino.myCar);
		Assert.Equal(0, s.game.combo);
	}

	[Fact]
	public void MovingCar_TakesOneHeart_ThenProtects()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		Road road = Play.StandOn(11, 0f);
		Car car = Play.Cars(road)[0];
		// The car is put back on the dino before each of 100 steps, yet only one heart goes: the
		// first hit starts a protect time that is still between 1 and 140 at the end.
		for (int i = 0; i < 100; i++)
		{
			car.transform.position = new Vector3(Play.X, 0f, road.borny);
			Play.Wait(1);
			Assert.Contains("hearts=2/3", s.ScreenLine());
		}
		Assert.InRange(Play.Dino.protectTime, 1, 140);
	}

	[Fact]
	public void Npc_WithNoAnimation_DiesUnderACar()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		Road road = Play.Road(2);
		DinoControl npc = new GameObject("npc").AddComponent<DinoControl>();
		new GameObject("body").transform.SetParent(npc.transform);
		npc.isNpc = true;
		npc.reset(Game.dinoModel);
		npc.myRoad = road;
		npc.transform.position = new Vector3(20f, 0f, road.borny);
		NpcManager.inst.npcs.Add(1, npc);
		Play.Cars(road)[0].transform.position = npc.transform.position;
		Play.Wait(1);
		Assert.True(npc.ondie);
		Assert.Contains("hearts=3/3", s.ScreenLine());
	}

	[Fact]
	public void Wall_HurtsAJumpIntoIt_NotOneThroughAGap()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		foreach (bool intoWall in new[] { false, true })
		{
			// Walls always border the T-rex lane 15; its cars stand still here.
			Road road = Play.StandOn(14, 0f);
			// With the lane's cars stopped, the wall or the gap is the only thing the jump can
			// meet.
			road.spd = 0f;
			if (intoWall)
			{
				Play.Dino.transform.position = new Vector3(road.wallMap.Values.First().transform.position.x, 0f, road.borny);
			}
			s.Run("jump");
			Play.Wait(45);
			Assert.Contains(intoWall ? "hearts=2/3" : "hearts=3/3", s.ScreenLine());
		}
	}

	[Fact]
	public void TrexLane_StandsStill_ButTheTrexComesForADinoThatFearsIt()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		Road road = Play.StandOn(15, 0f);
		Car rex = road.carMap.Values.Single(c => c.isTrex);
		Car other = Play.Cars(road).First(c => !c.isTrex);
		Vector3 otherAt = other.transform.position;
		Play.Dino.transform.position = new Vector3(rex.transform.position.x + 5f, 0f, road.borny);
		Play.Wait(35);
		// The lane's other cars have not moved, yet the T-rex, 5 units from the dino, has reached
		// it and taken a heart within 35 steps.
		Assert.Equal(otherAt, other.transform.position);
		Assert.Contains("hearts=2/3", s.ScreenLine());
		Play.Dino.fearTrex = false;
		float x = rex.transform.position.x;
		Play.Wait(20);
		Assert.Equal(x, rex.transform.position.x);
	}

	[Fact]
	public void IronCar_TurnsAtTheEndOfItsRange()
	{
		Play.Start();
		Road road = Play.StandOn(35, 0f);
		Car iron = road.carMap.Values.First(c => c.isIron);
		iron.transform.position = new Vector3(39.5f, 0f, road.borny);
		Play.Wait(20);
		Assert.InRange(iron.transform.position.x, 38f, 39f);
	}

	[Fact]
	public void Items_HeartUpToMax_GoldSavesItsRoad_RandomDiamond()
	{
		Scene s = Play.Start();
		s.Run("changeStateGame");
		Play.Dino.onHurt();
		foreach (int id in new[] { 80, 160 })
		{
			// Every 80th road has a heart, and its gold is taken on arrival.
			Road road = Play.StandOn(id, 0f);
			Car heart = Play.Cars(road, Car.CAR_TYPE_HEART).Single();
			Play.Dino.transform.position = new Vector3(heart.transform.position.x, 0f, road.borny);
			Play.Wait(1);
			Assert.Empty(road.carMap.Values.Where(c => c.type == Car.CAR_TYPE_HEART || c.type == Car.CAR_TYPE_DIAMOND));
			Assert.Contains("hearts=3/3", s.ScreenLine());
			Assert.Equal(id, PlayerPrefs.GetInt("DiamondRoad"));
		}
		// The 100 held at start plus 13 and 21, the gold the test expects from roads 80 and 160.
		Assert.Contains("diamonds=" + (100 + 13 + 21), s.ScreenLine());
		// At a rate of 50, road 20 must hold one diamond worth 1, and once that road is built the
		// rate reads 10 again.
		Road.diamondRate = 50;
		Car diamond = Play.Cars(Play.StandOn(20, 0f), Car.CAR_TYPE_DIAMOND).Single();
		Assert.Equal(1, diamond.value);
		Assert.Equal(10, Road.diamondRate);
	}

	[Fact]
	public void DinoLane_HidesItsRoad_WallsBorderIt()
	{
		Play.Start();
		Road before = Play.StandOn(24, 0f);
		Assert.NotEmpty(before.wallMap);
		// Road 24, next to the dino lane 25, is bordered by wall4 clones; lane 25 itself is
		// inactive and its cars are carDino clones.
		Assert.All(before.wallMap.Values, w => Assert.Equal("wall4(Clone)", w.name));
		Road lane = Play.StandOn(25, 0f);
		Assert.False(lane.gameObject.activeSelf);
		Assert.All(Play.Cars(lane), c => Assert.Equal("carDino(Clone)", c.name));
	}
}

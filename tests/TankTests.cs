using UnityEngine;
using Xunit;

public class TankTests
{
	/// <summary>Tank from game selection, once the logo is over; boss starts it in the boss fight.</summary>
	static Handheld StartTank(bool boss = false)
	{
		Handheld h = Play.Start();
		GameManager.Instance.tankManagerPrefab.GetComponent<TankManager>().isFightWithBoss = boss;
		h.Type("wait 8", "start", "right", "start");
		return h;
	}

	[Fact]
	public void TankMovesTurnsFiresAndLosesItsLives()
	{
		Handheld h = StartTank();
		string s = h.Type("wait 0.1");
		// Facing up at the bottom centre: barrel, body, two tracks.
		Assert.True(Play.At(s, 4, 2) && Play.At(s, 3, 1) && Play.At(s, 5, 1) && Play.At(s, 3, 0) && !Play.At(s, 4, 0));
		Assert.Equal("status: g o a l 0/20", Play.Line(s, "status"));
		Assert.Equal("lives: 4", Play.Line(s, "lives"));
		// A press turns the tank left and steps it a cell.
		s = h.Type("left");
		Assert.True(Play.At(s, 2, 1) && Play.At(s, 3, 2) && Play.At(s, 4, 2) && !Play.At(s, 3, 3));
		// Held fire up the middle destroys enemies as they come down.
		s = h.Type("right", "up", "enter down", "wait 20", "enter up");
		Assert.Matches(@"^score: [1-9]\d*00  best", Play.Line(s, "score"));
		Assert.Matches(@"g o a l [1-9]", Play.Line(s, "status"));
		// Left alone, the tank loses its lives, and the last one ends the game.
		s = h.Type("wait 90");
		Assert.Equal(0, Play.Blocks(s));
		Assert.StartsWith("menu: finish", Play.Line(s, "menu"));
	}

	[Fact]
	public void BulletsThatMeetBothGo()
	{
		Handheld h = StartTank();
		TankManager tank = TankManager.Instance;
		// Head on along a row, and in neighbouring cells of a column.
		GameObject[] bullets =
		{
			Fire(tank.bulletTankPlayerPrefab, 0, 10, 1, 0), Fire(tank.bulletTankEnemyPrefab, 9, 10, -1, 0),
			Fire(tank.bulletTankEnemyPrefab, 8, 8, 0, -1), Fire(tank.bulletTankPlayerPrefab, 8, 5, 0, 1),
		};
		h.Type("wait 0.3");
		// Alone, the enemy's bullets would still be on the board.
		Assert.All(bullets, bullet => Assert.True(bullet == null));
	}

	static GameObject Fire(GameObject prefab, int x, int y, int dx, int dy)
	{
		GameObject bullet = Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);
		bullet.GetComponent<BulletTankPlayerController>()?.Move(new Vector3(dx, dy));
		bullet.GetComponent<BulletTankEnemyController>()?.Move(new Vector3(dx, dy));
		return bullet;
	}

	[Fact]
	public void BossGoesAtItsTenthHitAndTheLevelGoesUp()
	{
		Handheld h = StartTank(boss: true);
		TankManager tank = TankManager.Instance;
		Transform boss = Object.FindObjectOfType<TankEnemyBossController>().transform;
		Assert.Equal("status: b o s s 10/10", Play.Line(h.Type("wait 0.1"), "status"));
		// The gap between its tracks is no hit.
		Assert.False(tank.BulletPlayerCollisionWithEnemyBoss(boss.position));
		for (int i = 0; i < 9; i++)
			Assert.True(tank.BulletPlayerCollisionWithEnemyBoss(boss.position + new Vector3(1, -1)));
		Assert.Equal("status: b o s s 1/10", Play.Line(h.Type("wait 0.1"), "status"));
		Assert.True(boss != null);
		Assert.True(tank.BulletPlayerCollisionWithEnemyBoss(boss.position + new Vector3(0, -3)));
		h.Type("wait 0.1");
		Assert.True(boss == null);
		// After the explosion and the win grid, the enemies' round starts again a level up.
		string s = h.Type("wait 5");
		Assert.Equal("Level: 2  Speed: 1", Play.Line(s, "Level"));
		Assert.Equal("status: g o a l 0/20", Play.Line(s, "status"));
	}

	[Fact]
	public void TanksAndBulletsKeepToTheBoard()
	{
		Handheld h = StartTank();
		// Held left then down, the tank stops in the corner, facing down.
		string s = h.Type("left down", "wait 1", "left up", "down down", "wait 0.5", "down up");
		Assert.True(Play.At(s, 0, 1) && Play.At(s, 2, 1) && Play.At(s, 1, 0) && Play.At(s, 0, 2) && !Play.At(s, 1, 2));
		// Held right, its barrel ends on the last column.
		s = h.Type("right down", "wait 2", "right up");
		Assert.True(Play.At(s, 9, 1) && Play.At(s, 8, 2) && Play.At(s, 7, 0) && !Play.At(s, 9, 0));
		TankManager tank = TankManager.Instance;
		Assert.True(tank.CheckBulletInsideGrid(new Vector2(0, 0)) && tank.CheckBulletInsideGrid(new Vector2(9, 19)));
		Assert.False(tank.CheckBulletInsideGrid(new Vector2(-1, 5)) || tank.CheckBulletInsideGrid(new Vector2(10, 5)));
		Assert.False(tank.CheckBulletInsideGrid(new Vector2(5, -1)) || tank.CheckBulletInsideGrid(new Vector2(5, 20)));
	}
}

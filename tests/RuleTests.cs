using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : World
{
	[Fact]
	public void EmptyNameMakesOneWhenNoneIsSavedAndKeepsASavedOne()
	{
		Load("MainMenu");
		var field = Object.FindObjectOfType<InputField>();
		field.onEndEdit.Invoke("");
		// An empty name with none saved becomes "Player" and six digits.
		Assert.Matches(new Regex("^Player[0-9]{6}$"), GameOptions.PlayerName);
		Assert.Equal(GameOptions.PlayerName, PhotonNetwork.player.NickName);
		field.onEndEdit.Invoke("Alice");
		field.onEndEdit.Invoke("");
		Assert.Equal("Alice", GameOptions.PlayerName);
	}

	[Fact]
	public void WithoutSpawnPointsTheSpawnIsOnTheGroundBetweenMinAndMax()
	{
		Load("Interior");
		Vector3 position = GameManager.Instance.FindPosition().position;
		Assert.Equal(0, position.y, 3);
		Assert.InRange(position.x, -8, 8);
		Assert.InRange(position.z, -8, 8);
	}

	[Fact]
	public void AISeesOnlyAVisiblePlayerNearItsHeightAndTurnsOnlyFromObstacles()
	{
		GameObject player = Play(true);
		// Frozen so the player stays where Place puts it while the AI is run.
		player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
		var ai = Object.FindObjectOfType<AIMovement>();
		var legs = ai.GetComponent<Animator>();
		// Each check starts the AI facing +z, so forward.z tells whether it turned during the run.
		void Place(float aiY, float aiZ, float playerY, float playerZ, float seconds)
		{
			ai.transform.position = new Vector3(0, aiY, aiZ);
			ai.transform.rotation = Quaternion.identity;
			player.transform.position = new Vector3(0, playerY, playerZ);
			UnityPlayer.Run(seconds);
		}
		Place(1, 8, 1, 16, 0.1f);
		Assert.Equal(1, legs.GetFloat("Speed"));
		// 5 ahead but 3 higher is not seen either.
		Place(1, 0, 4, 5, 0.1f);
		Assert.Equal(1, legs.GetFloat("Speed"));
		Place(3, 0, 1, 40, 1);
		Assert.True(ai.transform.forward.z > 0.99f);
		// Unlike at z 0, a run starting at z 10 turns the AI away from +z.
		Place(1, 10, 1, 40, 1.5f);
		Assert.True(ai.transform.forward.z < 0.1f);
		Place(1, 0, 1, 5, 0.1f);
		Assert.Equal(2, legs.GetFloat("Speed"));
		Place(1, 0, 1, 40, 0.1f);
		Assert.Equal(1, ai.GetComponent<Rigidbody>().velocity.magnitude, 1);
		Assert.DoesNotContain("Error", Printed(() => Place(1, 0, 2.5f, 1.2f, 0.1f)));
		// Once the player is dead, the AI turns fully round.
		player.GetComponent<PlayerNetworkMover>().GetHit(100);
		UnityPlayer.Run(0.1f);
		Assert.True(ai.transform.forward.z < -0.99f);
	}

	[Fact]
	public void ADeadPlayersInputAndHitsDoNothing()
	{
		var mover = Play(false).GetComponent<PlayerNetworkMover>();
		mover.GetHit(100);
		Vector3 died = mover.transform.position;
		Press("Vertical", 1);
		Press("Fire1", 1);
		Assert.DoesNotContain("swoosh", Printed(() => UnityPlayer.Run(0.5f)));
		Assert.Equal(died.z, mover.transform.position.z, 3);
		// A hit on a dead player prints nothing.
		Assert.Equal("", Printed(() => mover.GetHit(10)));
		Assert.Equal(0, Hud().value);
	}

	[Fact]
	public void PauseStopsTheRespawnCountdownAndResumeLetsItGoOn()
	{
		var mover = Play(false).GetComponent<PlayerNetworkMover>();
		mover.GetHit(100);
		GameOptions.instance.Pause();
		UnityPlayer.Run(10);
		Assert.True(mover.GetDead());
		Assert.Equal("You will be respawned in 5 seconds", GameObject.Find("RepositionDisplay").GetComponent<Text>().text);
		GameOptions.instance.Resume();
		// 6 seconds outlast the 5 left.
		UnityPlayer.Run(6);
		Assert.False(mover.GetDead());
	}

	[Fact]
	public void RandomJoinTakesOnlyARoomOfTheSelectedLevelAndItsSecondPlayerLoadsNothing()
	{
		Load("MainMenu");
		var carol = new PhotonPlayer { NickName = "Carol" };
		PhotonServer.rooms.Add(new Room("interior", new RoomOptions { MaxPlayers = 4, CustomRoomProperties = { { "level", 2 }, { "open", "true" } } }, carol));
		var exterior = new Room("exterior", new RoomOptions { MaxPlayers = 4, CustomRoomProperties = { { "level", 1 }, { "open", "true" } } }, carol);
		PhotonServer.rooms.Add(exterior);
		// Of the two open rooms only the level 1 one is joined, with SelectedLevel reset to null.
		Object.FindObjectOfType<Launcher>().StartMultiplayer(false);
		UnityPlayer.Run(1);
		Assert.Same(exterior, PhotonNetwork.room);
		Assert.Equal(2, exterior.PlayerCount);
		Assert.Equal("MainMenu", scene);
	}
}

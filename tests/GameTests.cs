/*
 * Drives the game through Play's commands plus direct field settings, then asserts on the objects,
 * texts, money and audio that result. Each test opens its scene afresh through Play.Open. Item
 * names such as stone1 or gold4 come from Play's shared counter, so they depend on the order of
 * purchases and products within a test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in is one engine for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scenes as the start lays them out and checks what a player would see.
/// </summary>
public class GameTests
{
  static GameLogic Game()
  {
    // Opening the scene also resets the item counter, so the first purchase in each test is
    // numbered 1.
    Play.Open("Game");
    return Play.Find("GameLogic").GetComponent<GameLogic>();
  }

  static string Text(string name)
  {
    // Matches the name exactly, and First throws when no active object has that name.
    return Engine.Active(Engine.roots).First(g => g.name == name).GetComponent<Text>().text;
  }

  static StuffItem Item(string name)
  {
    // Find returns null for an unknown name, so this throws; tests that expect an item to be gone
    // call Play.Find instead.
    return Play.Find(name).GetComponent<StuffItem>();
  }

  /// <summary>
  /// Buys the shelf items, drops them on the microwave, runs it and waits for the outcome.
  /// </summary>
  static void Cook(GameLogic gameLogic, params string[] ids)
  {
    foreach (string id in ids)
    {
      // Restocking to 5 makes each purchase independent of the starting stock.
      Play.Find(id).GetComponent<ListItem>().amount = 5;
      Play.Click(id);
    }
    // Every item on the table goes to the microwave, including ones bought before Cook was called.
    foreach (StuffItem item in Play.Items())
    {
      Play.Drag(item.gameObject.name, "microwave");
    }
    // Money is set after buying, so the run's cost is always covered.
    gameLogic.money = 100;
    Play.Key(KeyCode.Space);
    Play.Wait(4);
  }

  [Fact]
  public void MenuShowsButtonsAndMusicAfterTheIntro()
  {
    Play.Open("MainMenu");
    MainMenu menu = Play.Find("MainMenu").GetComponent<MainMenu>();
    // Opening the menu starts exactly one sound, the 3-second intro.
    Assert.Equal("intro", AudioSource.started.Single().name);
    // Buttons and music appear between 2.5 and 3.1 seconds, around the end of the intro clip.
    Play.Wait(2.5f);
    Assert.False(menu.panelButtons.activeSelf);
    Assert.False(menu.musicSource.isPlaying);
    Play.Wait(0.6f);
    Assert.True(menu.panelButtons.activeSelf);
    Assert.True(menu.musicSource.isPlaying);
  }

  [Fact]
  public void MenuButtonsShowCreditsGoBackQuitAndStart()
  {
    Play.Open("MainMenu");
    MainMenu menu = Play.Find("MainMenu").GetComponent<MainMenu>();
    Play.Wait(3.1f);
    Play.Click("credits");
    Assert.True(menu.panelCredits.activeSelf);
    Assert.False(menu.panelButtons.activeSelf);
    Play.Click("back");
    Assert.False(menu.panelCredits.activeSelf);
    Assert.True(menu.panelButtons.activeSelf);
    Play.Click("exit");
    Assert.True(Application.quitting);
    // Click still works after quitting, and the money text proves the Game scene has loaded.
    Play.Click("start");
    Assert.Equal("$ 73", Text("money"));
  }

  [Fact]
  public void GameStartsWithTheItemTableTheFirstRankAndTheMainLayer()
  {
    GameLogic gameLogic = Game();
    Assert.Equal(new[] { "Ash", "Stone", "Water", "Coal", "Ice", "Sand", "Mud", "Lava", "Steam", "Gold" }, gameLogic.items.Select(i => i.name));
    Stuff sand = gameLogic.items[5];
    Assert.Equal((1, -1, 0, 2), (sand.earthValue, sand.waterValue, sand.fireValue, sand.cost));
    Assert.All(gameLogic.items, i => Assert.Equal(i.filename, i.itemTexture.name));
    Assert.Equal("Cottar", Text("rank"));
    Assert.Equal("$ 73", Text("money"));
    // Both layers are playing: the main one at volume 1 and the second at 0.
    Assert.Equal(new[] { 1f, 0f }, gameLogic.gameObject.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.volume));
  }

  [Fact]
  public void ShelfShowsSignsAndSellsOnlyWithMoneyAndStock()
  {
    GameLogic gameLogic = Game();
    ListItem ice = Play.Find("ice").GetComponent<ListItem>();
    Play.Hover("ice");
    // The signs follow ice's element values, traced below as 0, 1 and -1.
    Assert.Equal("0+-", Text("earth") + Text("water") + Text("fire"));
    Play.Find("ice").SendMessage("OnMouseExit");
    Assert.Equal("", Text("earth") + Text("water") + Text("fire"));
    ice.amount = 5;
    Play.Click("ice");
    Assert.Equal(4, ice.amount);
    // 73 minus ice's cost of 3 leaves 70.
    Assert.Equal(70, gameLogic.money);
    StuffItem item = Item("ice1");
    Assert.Equal(("Ice", 0, 1, -1, 3), (item.myName, item.earthValue, item.waterValue, item.fireValue, item.cost));
    Assert.Equal("ice", item.GetComponent<MeshRenderer>().material.mainTexture.name);
    gameLogic.money = 2;
    Play.Click("ice");
    // With 2 money the cost of 3 cannot be paid, so stock and money stay as they were.
    Assert.Equal((4, 2), (ice.amount, gameLogic.money));
    ice.amount = 0;
    gameLogic.money = 50;
    Play.Click("ice");
    Assert.Equal((0, 50), (ice.amount, gameLogic.money));
    // No second item was made, so the counter never produced ice2.
    Assert.Null(Play.Find("ice2"));
  }

  [Fact]
  public void ItemsGoOnThePlateOffItAndNotIntoARunningMicrowave()
  {
    GameLogic gameLogic = Game();
    Play.Click("stone");
    Play.Click("water");
    Play.Drag("stone1", "microwave");
    Assert.Equal(gameLogic.microwave.transform, Item("stone1").transform.parent);
    // One item on the plate raises the shown cost from $ 1 to $ 2.
    Assert.Equal("$ 2", Text("microcost"));
    Play.Drag("stone1", "table");
    Assert.Null(Item("stone1").transform.parent);
    Assert.Equal("$ 1", Text("microcost"));
    Play.Drag("stone1", "microwave");
    Play.Key(KeyCode.Space);
    Play.Drag("water2", "microwave");
    // Once Space has started the microwave, the dropped item stays on the table and the plate
    // still holds only stone1.
    Assert.Null(Item("water2").transform.parent);
    Assert.Equal(1, gameLogic.microwave.transform.childCount);
  }

  [Fact]
  public void MicrowaveRunsBelowTheMoneyAndMakesGold()
  {
    GameLogic gameLogic = Game();
    Microwave microwave = gameLogic.microwave;
    microwave.handicap = float.PositiveInfinity;
    foreach (string id in new[] { "stone", "water", "coal" })
    {
      Play.Click(id);
    }
    foreach (string name in new[] { "stone1", "water2", "coal3" })
    {
      Play.Drag(name, "microwave");
    }
    gameLogic.money = 8;
    Play.Key(KeyCode.Space);
    // With these three items, 8 money is not enough to start a run, while 9 is, and the run leaves
    // 1.
    Assert.False(microwave.isRunning);
    gameLogic.money = 9;
    Play.Click("MicroWaveButton");
    Play.Key(KeyCode.Space);
    Assert.True(microwave.isRunning);
    Assert.Equal(1, gameLogic.money);
    // While the microwave runs, the layers swap: the main one goes silent and the second plays at
    // 0.25.
    Assert.Equal(new[] { 0f, 0.25f }, gameLogic.gameObject.GetComponents<AudioSource>().Select(a => a.volume));
    Play.Wait(4);
    StuffItem gold = Item("gold4");
    Assert.Equal((1, 1, 1), (gold.earthValue, gold.waterValue, gold.fireValue));
    Assert.Equal("Cottager", Text("rank"));
    Assert.Equal("$ 1", Text("microcost"));
    // After the run the layers are back to their starting volumes.
    Assert.Equal(new[] { 1f, 0f }, gameLogic.gameObject.GetComponents<AudioSource>().Select(a => a.volume));
    gameLogic.money = 10;
    Play.Key(KeyCode.Space);
    Assert.Equal(9, gameLogic.money);
  }

  [Fact]
  public void MixWithNoMatchingRowExplodesIntoWorthlessAsh()
  {
    GameLogic gameLogic = Game();
    Cook(gameLogic, "ice", "sand");
    StuffItem ash = Item("ash3");
    Assert.Equal((0, 0, 0, 0), (ash.earthValue, ash.waterValue, ash.fireValue, ash.cost));
    Assert.True(gameLogic.microwave.explosion.myLight.gameObject.activeSelf);
  }

  [Fact]
  public void MixTooLargeToHoldExplodesEvenWhenItMatches()
  {
    GameLogic gameLogic = Game();
    Play.Click("stone");
    // The stone's earth is raised beyond what a mix can hold, so the outcome is Ash even with a
    // single item.
    Item("stone1").earthValue = 40;
    Cook(gameLogic);
    Assert.Equal("Ash", Item("ash2").myName);
  }

  [Fact]
  public void GoldSellsBySquareOfItsElementsAndOtherItemsForNothing()
  {
    GameLogic gameLogic = Game();
    gameLogic.microwave.handicap = float.PositiveInfinity;
    Cook(gameLogic, "stone", "water", "coal");
    Item("gold4").earthValue = 3;
    Play.Click("stone");
    gameLogic.money = 10;
    Play.Drag("gold4", "sellbox");
    // Selling gold with earth raised to 3 takes money from 10 to 130, while the stone adds
    // nothing. Both sold objects are removed.
    Assert.Equal(130, gameLogic.money);
    Play.Drag("stone5", "sellbox");
    Assert.Equal(130, gameLogic.money);
    Assert.Null(Play.Find("gold4"));
    Assert.Null(Play.Find("stone5"));
  }

  [Fact]
  public void RankLabelStopsAtTheLastRank()
  {
    GameLogic gameLogic = Game();
    gameLogic.microwave.handicap = float.PositiveInfinity;
    // Rank is set one past the last index, yet the label still shows the last rank.
    gameLogic.currentRank = gameLogic.ranks.Length;
    Cook(gameLogic, "stone", "water", "coal");
    Assert.Equal(gameLogic.ranks.Last(), Text("rank"));
  }

  [Fact]
  public void GameOverAtNoMoneyThenAnyKeyOrEscapeReturnsToTheMenu()
  {
    GameLogic gameLogic = Game();
    gameLogic.money = 3;
    Play.Find("stone").GetComponent<ListItem>().amount = 5;
    Play.Click("stone");
    // Buying one stone with 3 money triggers game over.
    Assert.True(gameLogic.gameOver.activeSelf);
    Play.Key(KeyCode.A);
    Assert.NotNull(Play.Find("MainMenu"));
    Game();
    // In a running game, A does nothing, while Escape returns to the menu.
    Play.Key(KeyCode.A);
    Assert.Null(Play.Find("MainMenu"));
    Play.Key(KeyCode.Escape);
    Assert.NotNull(Play.Find("MainMenu"));
  }

  [Fact]
  public void CandleFlickersInBoundsExplosionLightFadesAndSpritesSortByHeight()
  {
    GameLogic gameLogic = Game();
    GameObject candle = Play.Find("Candle");
    candle.transform.position = new Vector3(0, 1.5f, 0);
    Explosion explosion = gameLogic.microwave.explosion;
    explosion.Play();
    Play.Wait(1);
    Assert.InRange(explosion.myLight.intensity, 3.9f, 4.1f);
    for (int i = 0; i < 10; i++)
    {
      Play.Wait(0.2f);
      Assert.InRange(candle.GetComponent<Light>().intensity, 1f, 1.2f);
    }
    Assert.False(explosion.myLight.gameObject.activeSelf);
    // With the candle at height 1.5, its sorting order is 15.
    Assert.Equal(15, candle.GetComponent<SpriteRenderer>().sortingOrder);
  }
}

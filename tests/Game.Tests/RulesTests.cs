/*
 * Checks scoring, breaking, target and item rules by calling the game's handlers directly on scene
 * objects. Hit builds a collision from Bird0's collider at a given horizontal speed and invokes
 * OnCollisionEnter2D by name.
 */
using UnityEngine;
using Xunit;
using static Session;

// The rules of the score, structures, targets and item database, through the code that calls them.
public class RulesTests {
    static void Hit(MonoBehaviour target, float speed) {
        Engine.Call(target, "OnCollisionEnter2D", new Collision2D { collider = Find<Collider2D>("Bird0"), relativeVelocity = new Vector2(speed, 0) });
    }

    /// <summary>
    /// A 4000 win under the stored 5000 is no record. Adding 2000 gives 6000, which GameWin saves
    /// to Score11, while Score1 grows by the 1000 gained, from 7000 to 8000. The second GameWin
    /// changes neither, and the record flag stays set.
    /// </summary>
    [Fact]
    public void TheRecordIsSavedOnlyWhenBeatenAndStaysMarked() {
        Play(1, 1);
        PlayerPrefs.SetInt("Score11", 5000);
        PlayerPrefs.SetInt("Score1", 7000);
        GM.SetCurrentScore(4000);
        Engine.Call(GM, "GameWin");
        Assert.False(GM.GetIsRecordVerify());
        Assert.Equal(5000, GM.GetRecordLevelScore());

        GM.SetCurrentScore(2000);
        Engine.Call(GM, "GameWin");
        Engine.Call(GM, "GameWin");
        Assert.True(GM.GetIsRecordVerify());
        Assert.Equal(6000, PlayerPrefs.GetInt("Score11"));
        Assert.Equal(8000, PlayerPrefs.GetInt("Score1"));
        NoErrors();
    }

    [Fact]
    public void StructuresAndTargetsBreakOncePastTheirImpact() {
        Play(3, 1);
        var plank = Find<Structure>("Plank");
        var target = Find<TargetDamage>("Target1");
        // Speeds 2 and 1.5 are below the break impact and score nothing. Repeated 5f hits count
        // once each for 6000 in both scores, and after 2.1 seconds both objects are gone with one
        // target left.
        Hit(plank, 2f);
        Hit(target, 1.5f);
        Do("wait 0.1");
        Assert.Equal(0, GM.GetCurrentScore());

        Hit(plank, 5f);
        Hit(plank, 5f);
        Hit(target, 5f);
        Hit(target, 5f);
        Assert.Equal(6000, GM.GetCurrentScore());
        Assert.Equal(6000, GM.GetStructureCurrentScore());
        Do("wait 2.1");
        Assert.True(plank == null && target == null);
        Assert.Equal(1, GM.TargetsCount());
        NoErrors();
    }

    [Fact]
    public void ATargetDiesToTheMandrakeUnlessItResists() {
        Play(1, 2);
        var killer = Build.Obj("MandragoraKiller", null, 0, 0, "Mandragora");
        Build.Circle(killer, 1f, true);
        var first = Find<TargetDamage>("Target1");
        var second = Find<TargetDamage>("Target2");
        // Only the target without resistMandragora dies to the Mandragora-tagged trigger, scoring
        // 5000 but no structure score.
        second.resistMandragora = true;
        Engine.Call(first, "OnTriggerEnter2D", killer.GetComponent<Collider2D>());
        Engine.Call(second, "OnTriggerEnter2D", killer.GetComponent<Collider2D>());
        Assert.Equal(5000, GM.GetCurrentScore());
        Assert.Equal(0, GM.GetStructureCurrentScore());
        Do("wait 1.1");
        Assert.True(first == null);
        Assert.False(second == null);
        NoErrors();
    }

    [Fact]
    public void AnUnknownItemIsFoundNowhere() {
        Play();
        // Item 42 is not in the database, so adding it changes nothing, either before or after the
        // menu step.
        Assert.Null(Find<Database>().FindItemInDatabase(42));
        GM.InventoryAddItem(42, 1);
        Assert.Contains("inventory: empty", Do("show"));
        Do("menu Potionblue");
        GM.InventoryAddItem(42, 1);
        Assert.Contains("inventory: Potion.0 Blue potion x3\n", Do("show"));
        NoErrors();
    }
}

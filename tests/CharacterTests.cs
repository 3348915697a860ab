/*
 * Checks the characters' behaviour through whole scenes: the impostor's chase and kill, a distance
 * condition, hiding spots, skins and hats, colour uniqueness and the minimap canvas. Most tests
 * load a scene with Game.Play, Game.MainMenu or Game.Scene, act on components directly or through
 * Host.PressKey, let time pass with Host.Step or Host.Run, and assert on what results. Anything a
 * scene must see when it loads, such as saved shop choices or reset static colour fields, is set
 * before that scene loads.
 */
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CharacterTests
{
    /// <summary>
    /// Colour at the given index of the palette on Game.Main; the skin test saves index 3 and
    /// expects this colour back.
    /// </summary>
    static Color PlayerColor(int index) => Game.Main.PlayerColors[index];

    [Fact]
    public void ImpostorSpeedsUpToChaseAndItsKillEndsTheRound()
    {
        Game.Play();
        ImpostorAI impostor = Object.FindObjectOfType<ImpostorAI>();
        AudioSource audio = impostor.GetComponent<AudioSource>();
        NavMeshAgent agent = impostor.GetComponent<NavMeshAgent>();
        GameObject player = Game.Player;
        // The agent speed is a base plus the level's speed: 2 when idle and 4 once chasing, so a
        // level speed of 1.5 gives 3.5 and then 5.5. Precision 4 rounds both sides to four
        // decimals.
        float levelSpeed = LevelManager.Instance.LevelData.speed;
        Assert.Equal("Idle", audio.clip.name);
        Assert.Equal(2 + levelSpeed, agent.speed, 4);

        impostor.SetChaseTarget(player);
        Host.Step();
        Assert.Equal("Spotted", audio.clip.name);
        Assert.Equal(4 + levelSpeed, agent.speed, 4);

        // The player interacts with the wiring task, and 0.6 seconds pass before the impostor is
        // set 1.5 units behind the player on z and freezes it.
        BaseTask task = Object.FindObjectsOfType<BaseTask>().First(t => t.name == "WiringTask");
        ((IInteractableTarget)task).Interact(player);
        Host.Run(0.6f);
        impostor.transform.position = player.transform.position + new Vector3(0, 0, -1.5f);
        impostor.FreezeTarget(player);
        Host.Step();
        Host.Step();

        Assert.Equal("Kill", audio.clip.name);
        Assert.False(TasksManager.Instance.TaskCamera.gameObject.activeSelf);
        Assert.True(player.GetComponent<UltimateCharacterLocomotion>().IsStateActive("DeathStart"));
        // The player started 1.5 units along z from the impostor and must end at exactly 1 unit
        // along world z, Vector3.forward, from it.
        Assert.Equal(impostor.transform.position + Vector3.forward, player.transform.position);
        Assert.Equal(1, Time.timeScale);

        impostor.KillPlayer();
        Assert.NotNull(GameObject.Find("LosePanel"));
    }

    [Fact]
    public void OutsideDistanceSucceedsOnlyBeyondTheDistance()
    {
        GameObject owner = new GameObject("Owner");
        GameObject target = new GameObject("Target");
        // Owner stays at the origin, so target distances of 3 and 6 fall on either side of
        // magnitude 5.
        OutsideDistance outside = new OutsideDistance { Owner = owner, targetObject = target, magnitude = 5 };

        target.transform.position = new Vector3(3, 0, 0);
        Assert.Equal(TaskStatus.Failure, outside.OnUpdate());
        target.transform.position = new Vector3(6, 0, 0);
        Assert.Equal(TaskStatus.Success, outside.OnUpdate());
    }

    [Fact]
    public void HidingPlaceTeleportsThePlayerInAndBackOut()
    {
        Game.Play();
        Host.Run(0.2f);
        GameObject player = Game.Player;
        CameraController camera = Object.FindObjectOfType<CameraController>();
        DetectHidingSpotEvents events = Object.FindObjectOfType<DetectHidingSpotEvents>();
        string raised = "";
        events.OnPlayerEnteredHidingSpotZone.AddListener(() => raised += "entered ");
        events.OnPlayerActivatedHidingSpot.AddListener(() => raised += "hidden ");
        events.OnPlayerDeactivatedHidingSpot.AddListener(() => raised += "out ");
        // From z 29.5 the prompt to hide must show. Hiding moves the player to (0, 1.6, 30), and
        // leaving must return it to exactly this point.
        Vector3 outside = new Vector3(0, 0, 29.5f);

        player.transform.position = outside;
        Host.Step();
        Host.Step();
        Assert.Equal("Press F to hide", Game.Text("Prompt"));

        // F toggles hiding: the first press hides the player, with gravity off, a first-person
        // view and an Occluder object, and the second press undoes each of these.
        Host.PressKey(KeyCode.F);
        Host.Run(0.1f);
        Assert.NotNull(GameObject.Find("Occluder"));
        Assert.False(player.GetComponent<UltimateCharacterLocomotion>().UseGravity);
        Assert.True(camera.ActiveViewType.FirstPersonPerspective);
        Assert.Equal(new Vector3(0, 1.6f, 30), player.transform.position);

        Host.PressKey(KeyCode.F);
        Host.Run(0.1f);
        Assert.Null(GameObject.Find("Occluder"));
        Assert.True(player.GetComponent<UltimateCharacterLocomotion>().UseGravity);
        Assert.False(camera.ActiveViewType.FirstPersonPerspective);
        Assert.Equal(outside, player.transform.position);
        // The listeners, added before any step, must each fire once, in this order.
        Assert.Equal("entered hidden out ", raised);
    }

    [Fact]
    public void PlayerWearsTheSavedSkinAndHidesThirdPersonPartsInFirstPerson()
    {
        Game.MainMenu();
        // The choices are saved after the main menu loads and before its Play, so the player
        // spawned by Play wears colour 3 and hat 2.
        Game.Shop.SavePlayerColor(3);
        Game.Shop.SavePlayerHat(2);
        Object.FindObjectOfType<MainMenu>().Play();
        Host.Step();
        GameObject player = Game.Player;
        // Cast<Transform> enumerates direct children only, so the hat must be a direct child named
        // Hat 2.
        Renderer hat = player.transform.Cast<Transform>().First(t => t.name == "Hat 2").GetComponent<Renderer>();
        Renderer backpack = Game.Find<Renderer>("Backpack");
        CameraController camera = Object.FindObjectOfType<CameraController>();

        Assert.Equal(PlayerColor(3), player.GetComponent<Renderer>().material.GetColor("_NewColor"));
        Assert.Equal(PlayerColor(3), Game.Find<Renderer>("Visor").sharedMaterial.GetColor("_NewColor"));
        Assert.True(hat.gameObject.activeSelf);
        // Every impostor takes a palette colour and shows at most one hat, in its own colour.
        Assert.All(Object.FindObjectsOfType<ImpostorAI>(), impostor =>
        {
            Color colour = impostor.GetComponent<Renderer>().material.GetColor("_NewColor");
            Assert.Contains(colour, Game.Main.PlayerColors);
            Renderer[] hats = impostor.transform.Cast<Transform>().Where(t => t.name.StartsWith("Hat") && t.gameObject.activeSelf).Select(t => t.GetComponent<Renderer>()).ToArray();
            Assert.True(hats.Length <= 1);
            Assert.All(hats, h => Assert.Equal(colour, h.material.GetColor("_NewColor")));
        });

        // First person must disable the backpack and hat renderers, and third person must enable
        // them again.
        camera.SetPerspective(true);
        Assert.False(backpack.enabled || hat.enabled);
        camera.SetPerspective(false);
        Assert.True(backpack.enabled && hat.enabled);

        player.GetComponent<PlayerSkinner>().Randomize();
        Assert.True(player.transform.Cast<Transform>().Count(t => t.name.StartsWith("Hat") && t.gameObject.activeSelf) <= 1);
    }

    [Fact]
    public void CharacterSkinnersAskedNotToRepeatTakeEveryColourOnce()
    {
        // The shared shuffle carries over between loads: start it anew, as a new run of the game.
        typeof(CharacterSkinner).GetField("_uniqueColorsSetup", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(CharacterSkinner).GetField("_uniqueColorIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        // Six characters in a fresh scene, each asking not to repeat a colour, must end with six
        // distinct colours.
        Game.Scene(() =>
        {
            for (int i = 0; i < 6; i++)
            {
                GameObject character = new GameObject("Character " + i);
                character.AddComponent<Renderer>().sharedMaterial = new Material();
                character.AddComponent<CharacterSkinner>().Set("_notRepeated", true);
            }
        });

        CharacterSkinner[] characters = Object.FindObjectsOfType<CharacterSkinner>(true);
        Color[] colours = characters.Select(c => c.GetComponent<Renderer>().material.GetColor("_NewColor")).ToArray();
        Assert.Equal(6, colours.Distinct().Count());
    }

    [Fact]
    public void MiniMapCanvasFollowsFullScreen()
    {
        Game.Play();
        Canvas canvas = Object.FindObjectOfType<Canvas>();
        MiniMapManager miniMap = MiniMapManager.Instance;
        // The minimap canvas starts disabled and then follows isFullScreen, whether that is set by
        // MiniMapManager.Open or toggled by the E key, which bl_MiniMap reads in Update and which
        // shows after one step.
        Assert.False(canvas.enabled);

        miniMap.Open(true);
        Assert.True(canvas.enabled && Object.FindObjectOfType<bl_MiniMap>().isFullScreen);
        miniMap.Open(false);
        Assert.False(canvas.enabled || Object.FindObjectOfType<bl_MiniMap>().isFullScreen);

        Host.PressKey(KeyCode.E);
        Host.Step();
        Assert.True(canvas.enabled);
    }
}

/*
 * Mob behaviour tests driven by simulated input: axes set through EngineHost move and turn the
 * player, Game.Wait advances time, and the helpers poll conditions at 30 steps per game second.
 * They cover a wolf waking, chasing, biting, dying and respawning; a neutral mob fleeing once hit;
 * birds and crocodiles spawning; a bought pet defending the player; a ground mob dropping its
 * chase of a swimmer; and the surfaces a wandering mob may target.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Survival.Core;

namespace Survival.Tests
{
    public class MobTests
    {
        static GUIManager Gui { get { return GUIManager.Instance; } }

        /// <summary>
        /// Steps time in 1/30 s frames until done holds or seconds * 30 frames have passed, so 4 s
        /// allows up to 120 frames. done is checked once more in the assert, so a condition met on
        /// the last frame still passes.
        /// </summary>
        static void Until(Func<bool> done, float seconds)
        {
            for (int i = 0; i < seconds * 30 && !done(); i++) Game.Wait(1 / 30f);
            Assert.True(done(), "not reached within " + seconds + " s");
        }

        /// <summary>
        /// Holds the given input axis at full value for the given time, then releases it.
        /// </summary>
        static void Walk(string axis, float seconds)
        {
            EngineHost.SetAxis(axis, 1);
            Game.Wait(seconds);
            EngineHost.SetAxis(axis, 0);
        }

        static float Dist(Component c) { return Vector3.Distance(c.transform.position, Game.Player.transform.position); }

        /// <summary>
        /// Turns the player toward c in one frame. The bearing comes from Atan2(x, z) in degrees
        /// minus the current yaw, is wrapped into -180..180 by (turn + 540) % 360 - 180, and is
        /// halved as the Mouse X value. For example, a turn of 270 wraps to -90 and sends -45.
        /// </summary>
        static void Face(Component c)
        {
            Transform p = Game.Player.transform;
            Vector3 to = c.transform.position - p.position;
            float turn = (float)(Math.Atan2(to.x, to.z) * 180 / Math.PI) - p.eulerAngles.y;
            EngineHost.SetAxis("Mouse X", ((turn + 540) % 360 - 180) / 2);
            Game.Wait(1 / 30f);
            EngineHost.SetAxis("Mouse X", 0);
        }

        [Fact]
        public void WolfWakesChasesBitesAndDiesIntoMeatAndARespawn()
        {
            Game.Start();
            Wolf wolf = Game.Find<Wolf>();
            // Walking forward first wakes the wolf out of Stay; the chase starts later, and the
            // asserts expect the wolf to be 8 to 10 away when it does.
            EngineHost.SetAxis("DY", 1);
            Until(() => wolf.mobBeh != Mobs.MobBehaviour.Stay, 4);
            Assert.False(wolf.IsChase());
            Until(wolf.IsChase, 5);
            EngineHost.SetAxis("DY", 0);
            Assert.InRange(Dist(wolf), 8, 10);
            // One bite takes 0.1 of Hp and shows the damage image in pure red with nonzero alpha.
            Until(() => Game.Player.Hp < 1, 3);
            Assert.Equal(0.9f, Game.Player.Hp, 4);
            Assert.True(Gui.dmgImage.gameObject.activeSelf);
            Color flash = Gui.dmgImage.color;
            Assert.True(flash.r == 1 && flash.g == 0 && flash.b == 0 && flash.a > 0);

            // A held stone-axe attack kills the wolf within 3 s; it drops one meat and completes
            // the first quest.
            Inventory.Instance.AddItem(ItemType.TOOL_AXE_STONE, 1);
            WeaponManager.Instance.SelectWeapon(ItemType.TOOL_AXE_STONE);
            Game.Player.AttackOn();
            Until(() => !wolf.IsAlive(), 3);
            Game.Player.AttackOff();
            Assert.Equal(1, Game.Count(ItemType.FOOD_MEAT));
            Assert.True(TaskManager.Instance.taskList[0].IsCompleted());
            // 1.1 s after the death a new wolf exists beside the dead one. Within 4 s more the
            // dead one is destroyed (Unity's overloaded == then makes it equal null), and the only
            // wolf left stands within x -60..-10 and z -50..50.
            Game.Wait(1.1f);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Wolf>().Length);
            Game.Wait(4);
            Assert.True(wolf == null);
            Vector3 fresh = Assert.Single(UnityEngine.Object.FindObjectsOfType<Wolf>()).transform.position;
            Assert.InRange(fresh.x, -60, -10);
            Assert.InRange(fresh.z, -50, 50);
            Assert.Empty(Game.Errors);
        }

        [Fact]
        public void NeutralMobHitFleesUntil20Away()
        {
            Game.Start();
            NeutralMob roo = Game.Find<NeutralMob>();
            // The player keeps facing the mob again while closing in, because the mob starts
            // moving once the player approaches.
            Face(roo);
            EngineHost.SetAxis("DY", 1);
            Until(() => roo.mobBeh == Mobs.MobBehaviour.Move, 5);
            Until(() => { Face(roo); return Dist(roo) < 2.5f; }, 5);
            EngineHost.SetAxis("DY", 0);
            Face(roo);
            // A hit switches the mob to Attack behaviour, which ends only once it is 20 to 40 away
            // from the player.
            Game.Player.AttackOn();
            Until(() => roo.GetHp() < 1, 1);
            Game.Player.AttackOff();
            Assert.Equal(Mobs.MobBehaviour.Attack, roo.mobBeh);
            Until(() => roo.mobBeh != Mobs.MobBehaviour.Attack, 10);
            Assert.InRange(Dist(roo), 20, 40);
        }

        [Fact]
        public void BirdsCircleAroundAndACrocodileComesToASwimmingPlayer()
        {
            Game.Start();
            Bird bird = null;
            // Birds appear within 60 s, 100 away horizontally from the player, at height 20.
            Until(() => (bird = Game.Find<Bird>()) != null, 60);
            Vector3 b = bird.transform.position - Game.Player.transform.position;
            Assert.InRange(new Vector2(b.x, b.z).magnitude, 99, 100.01f);
            Assert.Equal(20, bird.transform.position.y, 3);
            // After 17 s the bird still exists within 60 of the player and has turned away from
            // its start heading: a dot product of at most 0.7 means more than about 45 degrees.
            Vector3 heading = bird.transform.forward;
            Game.Wait(17);
            // Flying straight on it would be 170 away and destroyed past 150.
            Assert.True(bird != null);
            Assert.InRange(Dist(bird), 0, 60);
            Assert.InRange(Vector3.Dot(heading, bird.transform.forward), -1, 0.7f);

            // Walking +x for 9 s takes the player into water. A crocodile then spawns about 7
            // away, marked as spawned, and starts chasing within 1 s.
            Walk("DX", 9);
            Crocodile croc = null;
            Until(() => (croc = Game.Find<Crocodile>()) != null, 21);
            Assert.Equal(MoveMode.Swiming, Game.Player.playerState);
            Assert.InRange(Dist(croc), 6.5f, 7.5f);
            Assert.True(croc.spawned);
            Until(croc.IsChase, 1);
        }

        [Fact]
        public void PetFromTheShopFollowsAndFightsTheMobBitingThePlayer()
        {
            Game.Start();
            // Only the first two pets can be bought; the other two show lock text. Buying the wolf
            // closes the shop and adds one pet within 15 of the player.
            Gui.PetShopCanvas();
            Assert.Equal(new[] { "Wolf", "Kangaroo", "Bird", "Snake" }, Gui.pet_name.Select(t => t.text));
            Assert.Equal(new[] { true, true, false, false }, Gui.pet_buy_button.Select(b => b.enabled));
            Assert.Equal(new[] { false, false, true, true }, Gui.pet_lock_text.Select(t => t.enabled));
            Gui.BuyPet(0);
            Assert.False(Gui.petShop_canvas.enabled);
            Pet pet = Assert.Single(Game.Player.pets);
            Assert.Equal(MobSpecies.Wolf, pet.petType);
            Assert.InRange(Dist(pet), 0, 15);

            // After the player walks for 2 s and stops, the pet catches up to within 6.5.
            Walk("DY", 2);
            Game.Wait(1.5f);
            Assert.InRange(Dist(pet), 0, 6.5f);
            Wolf wolf = Game.Find<Wolf>();
            // Walking on until the wolf bites gives the pet something to fight; it must reach the
            // wolf (within 2.5) and damage it within 5 s.
            EngineHost.SetAxis("DY", 1);
            Until(() => Game.Player.Hp < 1, 6);
            EngineHost.SetAxis("DY", 0);
            // A step aside so that the player does not stand between the pet and the wolf.
            Walk("DX", 0.5f);
            Until(() => wolf.GetHp() < 1, 5);
            Assert.InRange(Vector3.Distance(pet.transform.position, wolf.transform.position), 0, 2.5f);
        }

        [Fact]
        public void GroundMobGivesUpOnASwimmingPlayerWhileACrocodileChasesEitherWay()
        {
            Game.Start();
            Wolf wolf = Game.Find<Wolf>();
            EngineHost.SetAxis("DY", 1);
            Until(wolf.IsChase, 5);
            EngineHost.SetAxis("DY", 0);
            // A crocodile is spawned from its registered prefab, 6 to the player's -x and 1 below.
            GameObject prefab = MobManager.Instance.GetMobInfo(AnimalKind.Сrocodile).prefab;
            Crocodile croc = UnityEngine.Object.Instantiate(prefab, Game.Player.transform.position + new Vector3(-6, -1, 0), Quaternion.identity).GetComponent<Crocodile>();
            Until(croc.IsChase, 1);

            // Walking +x into the water: 0.5 s after the player starts swimming the wolf has
            // dropped its chase while the crocodile keeps it, and the wolf is still within 10 once
            // the walking stops.
            EngineHost.SetAxis("DX", 1);
            Until(() => Game.Player.playerState == MoveMode.Swiming, 6);
            Game.Wait(0.5f);
            Assert.False(wolf.IsChase());
            Assert.True(croc.IsChase());
            Game.Wait(1.5f);
            EngineHost.SetAxis("DX", 0);
            Assert.InRange(Dist(wolf), 0, 10);
            Assert.False(wolf.IsChase());
            Assert.True(croc.IsChase());
        }

        /// <summary>
        /// Each row gives the surface flags and which side must receive targets around the mob at
        /// (20, 15, 0), with x &lt; 20 as ground and x &gt; 20 as water. Ground mobs wander on land
        /// only, water mobs in water only, amphibians on both, and a mob with no flag gets targets
        /// on neither side. Vector3.zero means no target and is filtered out, and every target
        /// keeps y = 15.
        /// </summary>
        [Theory]
        [InlineData(false, true, false, true, false)]
        [InlineData(false, false, true, false, true)]
        [InlineData(true, false, false, true, true)]
        [InlineData(false, false, false, false, false)]
        public void WanderTargetsStayOnTheMobsSurfaces(bool amphibian, bool ground, bool water, bool toGround, bool toWater)
        {
            Game.Start();
            NeutralMob mob = Game.Find<NeutralMob>();
            mob.amphibian = amphibian;
            mob.groundMob = ground;
            mob.waterMob = water;
            mob.transform.position = new Vector3(20, 15, 0);
            var targets = Enumerable.Range(0, 40).Select(i => mob.RandomPath()).Where(t => t != Vector3.zero).ToList();
            Assert.Equal(toGround, targets.Any(t => t.x < 20));
            Assert.Equal(toWater, targets.Any(t => t.x > 20));
            Assert.All(targets, t => Assert.Equal(15, t.y, 3));
        }
    }
}

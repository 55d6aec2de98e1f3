/*
 * Exercises the game's small rendering and animation helpers on engine stubs. Each test builds
 * objects with ComponentsTest's Make and Child helpers and sets the component's fields. It then
 * steps frames, sends messages or calls methods, and checks material textures and queues, animator
 * triggers and parameters, forwarded visibility callbacks or line positions. The tests fix rules
 * such as which damage threshold wins, which renderers get their own material copy, and which
 * entries fire for a group or an id.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using P = UnityEngine.AnimatorControllerParameterType;

namespace Game.Tests.Components
{
    public class ComponentsRenderingTests : ComponentsTest
    {
        /// <summary>
        /// One threshold entry: perc is the damage percent from which the texture applies.
        /// </summary>
        static DamageModifier.Data Step(float perc, Texture2D texture)
        {
            return new DamageModifier.Data { m_DamagePerc = perc, m_Texture = texture };
        }

        [Fact]
        public void DamageModifierShowsTheTextureOfTheHighestThresholdReached()
        {
            Transform wall = new GameObject("Wall").transform;
            Material stone = new Material("Stone", "_MainTex");
            MeshRenderer plain = Child<MeshRenderer>(wall, "Plain", stone);
            MeshRenderer cracked = Child<MeshRenderer>(wall, "Cracked", new Material("Stone_Cracked", "_MainTex"));
            MeshRenderer wood = Child<MeshRenderer>(wall, "Wood", new Material("Wood", "_MainTex"));
            MeshRenderer untextured = Child<MeshRenderer>(wall, "Untextured", new Material("Stone"));
            Texture2D intact = new Texture2D(), hit = new Texture2D();
            Texture2D hitLater = new Texture2D(), broken = new Texture2D();
            DamageModifier damage = Make<DamageModifier>("Damage", d => d.m_Modifier.Add(new DamageModifier.Modifier
            {
                m_DamageableObj = wall, m_DamageableMat = stone,
                m_Data = { Step(5, intact), Step(50, hit), Step(50, hitLater), Step(80, broken) }
            }));

            // Every child whose material is named after the set one and has the property; later entries win ties; below every threshold the texture stays.
            foreach ((float perc, Texture2D shown) in new[] { (0f, intact), (65f, hitLater), (80f, broken), (10f, intact) })
            {
                // The thresholds are 5, 50, 50 and 80. At 65, 5 and both 50s are reached and the
                // later 50 wins; at 80 the broken texture shows. Back at 10 only 5 is reached, so
                // the intact texture returns.
                damage.m_Perc = perc;
                Frames(1);
                Assert.Same(shown, plain.sharedMaterial.GetTexture("_MainTex"));
                Assert.Same(shown, cracked.sharedMaterial.GetTexture("_MainTex"));
            }
            // The Wood material is not named after Stone, so it is never given a texture.
            Assert.Null(wood.sharedMaterial.GetTexture("_MainTex"));
            // A material named Stone but lacking _MainTex is not given the property.
            Assert.False(untextured.sharedMaterial.HasProperty("_MainTex"));
        }

        [Fact]
        public void RenderQueueModifierSetsEachListedRendererOnItsOwnCopy()
        {
            Material sea = new Material("Sea");
            MeshRenderer front = Child<MeshRenderer>(null, "Front", sea), back = Child<MeshRenderer>(null, "Back", sea);
            MeshRenderer other = Child<MeshRenderer>(null, "Other", sea);
            Make<RenderQueueModifier>("Queue", q => q.m_RenderersLists = new[]
            {
                new RenderQueueModifier.RenderersList { m_Value = 3100, m_Renderers = new Renderer[] { front } },
                new RenderQueueModifier.RenderersList { m_Value = 2900, m_Renderers = new Renderer[] { back } }
            });
            // No frame is stepped, so the queues are already set when Make returns. Each listed
            // renderer holds its own material, so the shared Sea material keeps 2000 and the
            // unlisted renderer still points at it.
            Assert.Equal(3100, front.sharedMaterial.renderQueue);
            Assert.Equal(2900, back.sharedMaterial.renderQueue);
            Assert.Equal(2000, sea.renderQueue);
            Assert.Same(sea, other.sharedMaterial);
        }

        [Fact]
        public void TilingCloudScrollsItsOwnMaterialByItsSpeed()
        {
            Material sky = new Material("Sky");
            SpriteRenderer cloud = Child<SpriteRenderer>(null, "Cloud", sky), neighbour = Child<SpriteRenderer>(null, "Neighbour", sky);
            cloud.gameObject.AddComponent<TilingCloud>();
            Seconds(2f);
            // An offset of 0.04 after 2 s is a scroll of 0.02 per second, checked to 4 decimal
            // places. The shared sky stays at 0 because the cloud scrolls its own copy.
            Assert.Equal(0.04f, cloud.sharedMaterial.mainTextureOffset.x, 4);
            Assert.Equal(0f, sky.mainTextureOffset.x);
            Assert.Same(sky, neighbour.sharedMaterial);
        }

        [Fact]
        public void PlayAnimatorFiresEveryEntryOrOneGroup()
        {
            Animator door = Child<Animator>(null, "Door"), sign = Child<Animator>(null, "Sign"), lamp = Child<Animator>(null, "Lamp");
            PlayAnimator play = Make<PlayAnimator>("Play", p => p.m_Anims = new List<PlayAnimator.AnimInfo>
            {
                new PlayAnimator.AnimInfo { m_Anim = door, m_AnimIn = "Open", m_AnimOut = "Close", m_GroupNumber = 0 },
                new PlayAnimator.AnimInfo { m_Anim = sign, m_AnimIn = "Show", m_AnimOut = "Hide", m_GroupNumber = 1 },
                new PlayAnimator.AnimInfo { m_Anim = null, m_AnimIn = "In", m_AnimOut = "Out", m_GroupNumber = 1 },
                new PlayAnimator.AnimInfo { m_Anim = lamp, m_AnimIn = "On", m_AnimOut = "Off", m_GroupNumber = 1 }
            });
            // Group 1 fires Show and On and skips the entry with no animator; group 0 then fires
            // Close. PlayIn and PlayOut fire every entry, giving each animator one more in and one
            // more out trigger.
            play.PlayIn_Group(1);
            play.PlayOut_Group(0);
            play.PlayIn();
            play.PlayOut();
            Assert.Equal(new[] { "Close", "Open", "Close" }, door.FiredTriggers);
            Assert.Equal(new[] { "Show", "Show", "Hide" }, sign.FiredTriggers);
            Assert.Equal(new[] { "On", "On", "Off" }, lamp.FiredTriggers);
        }

        static EventAnimator.AnimatorData Data(int id, Animator anim, string param, P type)
        {
            // Every entry carries a float, an int and a bool; its parameter type picks which one
            // is applied.
            return new EventAnimator.AnimatorData { m_DataID = id, m_Animator = anim, m_Parameter = param, m_ParameterType = type,
                m_FloatValue = 1.5f, m_IntValue = 4, m_BoolValue = true };
        }

        [Fact]
        public void EventAnimatorPlaysItsFirstAnimatorAsRootAndEntriesById()
        {
            Animator lid = Child<Animator>(null, "Lid"), glow = Child<Animator>(null, "Glow"), inner = Child<Animator>(null, "Inner");
            SpriteRenderer body = Child<SpriteRenderer>(null, "Body");
            EventAnimator chest = Make<EventAnimator>("Chest", e =>
            {
                body.transform.SetParent(e.transform);
                body.gameObject.SetActive(false);
                e.gameObject.AddComponent<SpriteRenderer>();
                // As root with m_HideChildrenRendererAtStart, the chest turns off its own renderer
                // and its children's at start, the inactive body included. It also fires its first
                // animator once.
                e.m_Root = true;
                e.m_HideChildrenRendererAtStart = true;
                e.m_FirstAnimator = Data(0, lid, "Appear", P.Trigger);
                e.m_Animators.Add(Data(2, lid, "Speed", P.Float));
                e.m_Animators.Add(Data(3, lid, "Level", P.Int));
                e.m_Animators.Add(Data(2, glow, "Lit", P.Bool));
                e.m_Animators.Add(Data(2, glow, "", P.Trigger));
            });
            // m_Root is not set on the part, so its first animator does not fire at start.
            Make<EventAnimator>("Part", e => e.m_FirstAnimator = Data(0, inner, "Appear", P.Trigger), chest.transform);

            Assert.Equal(new[] { "Appear" }, lid.FiredTriggers);
            Assert.Empty(inner.FiredTriggers);
            Assert.False(body.enabled);
            Assert.False(chest.GetComponent<SpriteRenderer>().enabled);

            // Id 2 matches three entries: the Speed float becomes 1.5, glow's Lit bool becomes
            // true, and the trigger with an empty name fires nothing. Level belongs to id 3, so it
            // stays 0.
            chest.SendMessage("PlayAnimator", 2);
            Assert.Equal(1.5f, lid.GetFloat("Speed"));
            Assert.Equal(0, lid.GetInteger("Level"));
            Assert.True(glow.GetBool("Lit"));
            Assert.Empty(glow.FiredTriggers);
            chest.SendMessage("PlayAnimator", 3);
            Assert.Equal(4, lid.GetInteger("Level"));

            // Child 1 is the part, since the body was parented first. PoolOnStart on the part
            // fires nothing; on the root chest it fires Appear again.
            chest.transform.GetChild(1).SendMessage("PoolOnStart");
            chest.SendMessage("PoolOnStart");
            Assert.Equal(new[] { "Appear", "Appear" }, lid.FiredTriggers);
            Assert.Empty(inner.FiredTriggers);
        }

        /// <summary>
        /// Records the two visibility callbacks in the order they arrive.
        /// </summary>
        class Watcher : MonoBehaviour
        {
            public List<string> m_Got = new List<string>();
            void OnBecameVisible() { m_Got.Add("visible"); }
            void OnBecameInvisible() { m_Got.Add("invisible"); }
        }

        [Fact]
        public void VisibilityNotifierForwardsToItsTarget()
        {
            Camera cam = Child<Camera>(null, "Camera");
            cam.tag = "MainCamera";
            Watcher watcher = Child<Watcher>(null, "Watcher");
            GameObject deaf = new GameObject("Deaf");
            SpriteRenderer enemy = Child<SpriteRenderer>(null, "Enemy");
            enemy.transform.position = new Vector3(100f, 0f, 0f);
            // One notifier per target: a receiver, an object with no handler, and no object at
            // all. The last two must not stop forwarding to the first.
            foreach (GameObject target in new[] { watcher.gameObject, deaf, null })
                enemy.gameObject.AddComponent<VisibilityNotifier>().m_GameObjToNotify = target;

            // The first frame, spent 100 units to the right, sends no message. Moving to the
            // origin then gives visible once, and moving 100 units down gives invisible once.
            Frames(1);
            enemy.transform.position = Vector3.zero;
            Frames(1);
            enemy.transform.position = new Vector3(0f, -100f, 0f);
            Frames(1);
            Assert.Equal(new[] { "visible", "invisible" }, watcher.m_Got);
        }

        [Fact]
        public void ProjectileTrajectoryDrawsAtFixedDepthAndHides()
        {
            LineRenderer line = Child<LineRenderer>(null, "Trajectory");
            ProjectileTrajectory trajectory = line.gameObject.AddComponent<ProjectileTrajectory>();
            Frames(1);
            trajectory.UpdateLineRenderer(new Vector2(1f, 2f), new Vector2(5f, -6f));
            Assert.Equal(2, line.positionCount);
            // Each point keeps its x and y and gets z = -1, whatever is passed.
            Assert.Equal(new Vector3(1f, 2f, -1f), line.GetPosition(0));
            Assert.Equal(new Vector3(5f, -6f, -1f), line.GetPosition(1));
            trajectory.HideLineRenderer();
            // Hiding leaves no points on the line.
            Assert.Equal(0, line.positionCount);
        }
    }
}

/*
 * Tests transform components. ObjectManipulation picks position, rotation and scale within ranges
 * on chosen axes, either once or in a loop that can sway between two ranges. RandomRotation picks
 * new angles on each enable, and PropsSelector keeps one random child. FaceCamera copies the
 * camera's rotation, VideoCamManager turns the gyro attitude into a camera rotation, and
 * TargetCollision draws a landing gizmo. The helpers build manipulations and compare angles in the
 * signed range.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using M = ObjectManipulation.Manipulation;

namespace Game.Tests.Components
{
    public class ComponentsTransformTests : ComponentsTest
    {
        static M Pick(M.Type type, M.Axis axis, float min, float max)
        {
            // Every manipulation made here has speed 60 and only its first range. Type and axis
            // choose what it changes and on which of x, y and z.
            return new M { m_Type = type, m_Axis = axis, m_Range1 = new Vector2(min, max), m_Speed = 60f };
        }

        static float Signed(float degrees)
        {
            // Euler angles come back in 0..360, so 350 becomes -10 here. Angles near zero then
            // compare as small numbers rather than values near 360.
            return degrees > 180f ? degrees - 360f : degrees;
        }

        static void InRange(float value, float min, float max)
        {
            // A margin of 1e-4 at both ends lets a value picked exactly at a bound pass after
            // float round-off.
            Assert.InRange(value, min - 1e-4f, max + 1e-4f);
        }

        [Fact]
        public void ObjectManipulationPicksPositionRotationAndScaleOnTheChosenAxesOnce()
        {
            Transform prop = Make<ObjectManipulation>("Prop", o => o.m_Manipulations = new List<M>
            {
                Pick(M.Type.Position, M.Axis.XZ_Axis, 2f, 3f),
                Pick(M.Type.Rotation, M.Axis.Z_Axis, 10f, 20f),
                Pick(M.Type.Scale, M.Axis.XY_Axis, 2f, 3f)
            }).transform;
            Vector3 position = prop.localPosition, euler = prop.localEulerAngles, scale = prop.localScale;
            InRange(position.x, 2f, 3f);
            InRange(position.z, 2f, 3f);
            // XZ leaves y at its start of 0.
            Assert.Equal(0f, position.y);
            InRange(euler.z, 10f, 20f);
            Assert.Equal(0f, Signed(euler.x), 3);
            Assert.Equal(0f, Signed(euler.y), 3);
            InRange(scale.x, 2f, 3f);
            // An XY scale uses one pick for both axes, so x equals y and z keeps 1.
            Assert.Equal(scale.x, scale.y);
            Assert.Equal(1f, scale.z);
            // From a moved and turned start, picks are offsets from it, looping ones too.
            Transform moved = Make<ObjectManipulation>("Moved", o =>
            {
                // These are set inside wire, before activation, so the manipulation starts from
                // the moved and turned transform.
                o.transform.localPosition = new Vector3(0f, 4f, 0f);
                o.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
                // Equal minimum and maximum make the picks exact: x ends at 0 + 2 = 2, and the z
                // turn at 90 + 10 = 100, with the rotation looping.
                o.m_Manipulations = new List<M> { Pick(M.Type.Position, M.Axis.X_Axis, 2f, 2f), Pick(M.Type.Rotation, M.Axis.Z_Axis, 10f, 10f) };
                o.m_Manipulations[1].m_Loop = true;
            }).transform;

            // After a second the one-time picks on prop must not have changed, and the looping
            // rotation is still expected at 100.
            Seconds(1f);
            Assert.Equal(position, prop.localPosition);
            Assert.Equal(scale, prop.localScale);
            // Unity's == on Vector3 allows a tiny difference, unlike the exact Assert.Equal above.
            Assert.True(moved.localPosition == new Vector3(2f, 4f, 0f));
            Assert.Equal(100f, moved.localEulerAngles.z, 3);
        }

        [Fact]
        public void ObjectManipulationLoopsEveryPeriodAndSwaysBetweenItsRanges()
        {
            // One prop sways and one does not. Both use range 1 at 5, range 2 at -5 and a period
            // of 1 second; Add needs the component's list to exist before wire runs.
            Transform[] props = new[] { true, false }.Select(sway => Make<ObjectManipulation>("Prop", o => o.m_Manipulations.Add(
                new M
                {
                    m_Type = M.Type.Position, m_Axis = M.Axis.X_Axis,
                    m_Loop = true, m_Sway = sway, m_Range1 = new Vector2(5f, 5f), m_Range2 = new Vector2(-5f, -5f), m_Time = 1f, m_Speed = 60f
                })).transform).ToArray();
            Seconds(0.5f);
            Assert.All(props, p => Assert.Equal(5f, p.localPosition.x));
            // At 1.5 s, one period on, the swaying prop is at range 2's -5 and the other has
            // picked from range 1 again. At 2.5 s both are back at 5.
            Seconds(1f);
            Assert.Equal(-5f, props[0].localPosition.x);
            Assert.Equal(5f, props[1].localPosition.x);
            Seconds(1f);
            Assert.All(props, p => Assert.Equal(5f, p.localPosition.x));
        }

        [Fact]
        public void RandomRotationTurnsTheChosenAxesAnewOnEachEnable()
        {
            // Only X and Z are random, so y is expected to stay 0 and x and z to stay within 15 of
            // zero.
            RandomRotation rock = Make<RandomRotation>("Rock", r => { r.m_RotationRange = 15f; r.m_RandomRotX = r.m_RandomRotZ = true; });
            Vector3 first = rock.transform.localEulerAngles;
            rock.gameObject.SetActive(false);
            // Disabling and enabling again is expected to pick new angles.
            rock.gameObject.SetActive(true);
            Vector3 second = rock.transform.localEulerAngles;
            foreach (Vector3 euler in new[] { first, second })
            {
                InRange(Signed(euler.x), -15f, 15f);
                InRange(Signed(euler.z), -15f, 15f);
                Assert.Equal(0f, Signed(euler.y), 3);
            }
            Assert.NotEqual(first.x, second.x);
        }

        [Fact]
        public void PropsSelectorLeavesOneRandomChildActive()
        {
            // The children are added after PropsSelector, and the choice is made on the
            // PoolOnStart message, as a pool sends it.
            Transform props = new GameObject("Props", typeof(PropsSelector)).transform;
            for (int i = 0; i < 3; i++)
                new GameObject("Prop" + i).transform.SetParent(props);
            Transform single = new GameObject("Single", typeof(PropsSelector)).transform;
            GameObject only = new GameObject("Only");
            only.transform.SetParent(single);
            only.SetActive(false);

            HashSet<int> chosen = new HashSet<int>();
            // Forty rounds make it all but certain that each of the three children is chosen at
            // least once.
            for (int n = 0; n < 40; n++)
            {
                props.SendMessage("PoolOnStart");
                int[] active = Enumerable.Range(0, 3).Where(i => props.GetChild(i).gameObject.activeSelf).ToArray();
                chosen.Add(Assert.Single(active));
            }
            Assert.Equal(3, chosen.Count);
            // With a single child the selector is expected to leave it alone, so the inactive
            // child stays inactive.
            single.SendMessage("PoolOnStart");
            Assert.False(only.activeSelf);
        }

        [Fact]
        public void FaceCameraTurnsItsListOrItselfToTheCamera()
        {
            Camera cam = Child<Camera>(null, "Camera");
            cam.transform.rotation = Quaternion.Euler(10f, 30f, 0f);
            GameObject a = new GameObject("A");
            // The first face has the camera and an empty list, so it turns itself. The second has
            // the camera and a list holding A, so A turns and the face does not. The third has no
            // camera, so nothing turns.
            FaceCamera[] faces = new[] { new GameObject[0], new[] { a }, new GameObject[0] }.Select((list, i) =>
                Make<FaceCamera>("Face", f => { f.m_Camera = i < 2 ? cam : null; f.m_GameObjects = list; })).ToArray();
            foreach (FaceCamera f in faces)
                f.LookAtCamera();
            Assert.True(faces[0].transform.rotation == cam.transform.rotation && a.transform.rotation == cam.transform.rotation);
            Assert.True(faces[1].transform.rotation == Quaternion.identity && faces[2].transform.rotation == Quaternion.identity);
        }

        [Fact]
        public void VideoCamManagerPitchesTheGyroAttitudeThenRolls()
        {
            Transform cam = new GameObject("VideoCam", typeof(VideoCamManager)).transform;
            // The device rolled by 90 undoes the -90 roll: only the pitch of 90 is left, right stays right and
            // forward goes down (at rest, right would go to back).
            Input.SetAttitude(Quaternion.Euler(0f, 0f, 90f));
            // One frame lets VideoCamManager read the attitude that was just set.
            Frames(1);
            Assert.True(cam.rotation * Vector3.right == Vector3.right);
            Assert.True(cam.rotation * Vector3.forward == new Vector3(0f, -1f, 0f));
        }

        [Fact]
        public void TargetCollisionDrawsTheLandingPointOnlyForBackwardDirections()
        {
            Transform hero = new GameObject("Hero").transform;
            hero.position = new Vector3(1f, 0f, 0f);
            TargetCollision target = Child<TargetCollision>(hero, "Target");
            target.transform.localPosition = new Vector3(-4f, 2f, 0f);
            // Gizmos.drawn collects every gizmo call, so it is cleared to count only this test's
            // calls.
            Gizmos.drawn.Clear();
            // 0, 90 and 270 degrees are all expected to draw nothing; only the 135 below draws.
            foreach (float angle in new[] { 0f, 90f, 270f })
            {
                target.transform.localEulerAngles = new Vector3(0f, 0f, angle);
                target.OnDrawGizmosSelected();
            }
            Assert.Empty(Gizmos.drawn);

            // Arrow 7.5 * cos 45 against the hero's 6: the arrow covers 0.4692 of the 4 units to the hero.
            target.transform.localEulerAngles = new Vector3(0f, 0f, 135f);
            target.OnDrawGizmosSelected();
            Vector3 landing = new Vector3(-4.876724f, 3.876724f, 0f);
            Assert.Equal(new[] { "Sphere", "Line" }, Gizmos.drawn.Select(d => d.shape));
            Assert.True((Gizmos.drawn[0].points[0] - landing).magnitude < 1e-4f);
            // The line starts at the target's world position, which is the hero's x of 1 plus the
            // local -4, giving -3, and ends at the landing point.
            Assert.True(Gizmos.drawn[1].points[0] == new Vector3(-3f, 2f, 0f));
            Assert.True((Gizmos.drawn[1].points[1] - landing).magnitude < 1e-4f);
            Assert.Equal(Color.red, Gizmos.drawn[1].color);
        }
    }
}

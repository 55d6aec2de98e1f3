/*
 * Checks three scene helpers. An object carrying DontDestroy outlives a level load, while a plain
 * object does not. NivelationManager keeps one height per platform index, sorted by index, and the
 * first value for an index wins. SpriteManager returns the sprite of each chest reward type.
 * Components are built through Make, so their fields are set before they start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests.Components
{
    public class ComponentsSceneTests : ComponentsTest
    {
        [Fact]
        public void DontDestroySurvivesALevelLoadAndOthersDoNot()
        {
            GameObject keeper = new GameObject("Music", typeof(DontDestroy)), other = new GameObject("Level");
            // One frame lets both new objects start before the load, and another lets the load
            // finish before the checks.
            Frames(1);
            Application.LoadLevelAsync("Menu");
            Frames(1);
            // Unity's overloaded == treats a destroyed object as equal to null, so these asserts
            // check destruction, not only a null reference.
            Assert.True(keeper != null);
            Assert.True(other == null);
        }

        [Fact]
        public void NivelationManagerKeepsTheFirstValuePerIndexSorted()
        {
            // The list is wired empty before activation, so only the AddNivelation calls below
            // fill it.
            NivelationManager manager = Make<NivelationManager>("Nivelation", n => n.m_Nivelation = new List<NivelationManager.Nivelation>());
            // Index 7 comes twice: the first height 1.5 is expected to stay and the later 9 to be
            // dropped, and the entries end sorted 3, 5, 7 whatever order they came in.
            foreach ((int index, float height) in new[] { (7, 1.5f), (3, 0.5f), (7, 9f), (5, -2f) })
                Singleton<NivelationManager>.Instance.AddNivelation(index, height);
            // The calls went through Singleton<NivelationManager>.Instance, yet the asserts read
            // the manager made above, so the singleton must resolve to that object.
            Assert.Equal(new[] { 3, 5, 7 }, manager.m_Nivelation.Select(n => n.m_PlatformIndex));
            Assert.Equal(new[] { 0.5f, -2f, 1.5f }, manager.m_Nivelation.Select(n => n.m_Nivelation));
        }

        [Fact]
        public void SpriteManagerGivesTheSpriteOfEachRewardType()
        {
            Sprite arrow = new Sprite { name = "Arrow" }, health = new Sprite { name = "Health" }, coin = new Sprite { name = "Coin" };
            Make<SpriteManager>("Sprites", s =>
            {
                // The sprite fields are non-public, so reflection sets them before activation.
                foreach ((string field, Sprite sprite) in new[] { ("m_Arrow", arrow), ("m_Health", health), ("m_Coin", coin) })
                    typeof(SpriteManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s, sprite);
            });
            Assert.Same(arrow, SpriteManager.Instance.GetSprite(Chest.RewardType.Arrow));
            Assert.Same(health, SpriteManager.Instance.GetSprite(Chest.RewardType.Health));
            Assert.Same(coin, SpriteManager.Instance.GetSprite(Chest.RewardType.Coin));
            // Random has no sprite of its own, and GetSprite is expected to give null for it.
            Assert.Null(SpriteManager.Instance.GetSprite(Chest.RewardType.Random));
        }
    }
}

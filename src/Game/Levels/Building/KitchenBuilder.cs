/*
 * Builds a kitchen from KitchenSettings: a root Table object with its static sprites, the utensils
 * chosen by upgrades and placed through the table layout, and the trash bin. Upgrades with a
 * profile level above zero are gathered first, and each one fills a Kitchenware according to its
 * level and new flag. Utensils are then spawned in three passes inside one BeginLayout/EndLayout
 * pair. New-upgrade utensils get a new-upgrade animation, and old-upgrade ones are spawned as
 * stripped temporary copies with an old-upgrade animation. Finally, the new flags in the profile
 * are reset.
 */
using Core;
using Game.Kitchen;
using Game.Kitchen.Upgrades;
using Game.Kitchen.Utensils;
using Game.Kitchen.Utensils.Animations;
using Game.Profiles;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Levels.Building
{
    public class KitchenBuilder : MessengeHandler
    {
        private KitchenSettings kitchenSettings;
        private ITableLayout layout;

        /// <summary>
        /// Set by BuildKitchen; CreateUtensil parents every utensil to it, so it must exist before
        /// any utensil is spawned.
        /// </summary>
        public GameObject TableGameObject;
        public int newUpgradeAnimationsCount;


        public KitchenBuilder(KitchenSettings settings)
        {
            kitchenSettings = settings;
            layout = new EditorTableLaout(settings.table.layout);
        }

        public void BuildKitchen()
        {
            // Created before SetTheTable because every utensil instantiated there is parented to
            // this object.
            TableGameObject = new GameObject("Table");

            CreateTable(TableGameObject);
            SetTheTable();

            CreateTrashBin();
        }

        private void CreateTable(GameObject tableGameObject)
        {
            for (int i = 0; i < kitchenSettings.table.elements.Length; i++)
            {
                var element = kitchenSettings.table.elements[i];

                // Each table sprite gets its own child object named after the sprite;
                // localPosition is relative to the table root.
                var sprintObj = new GameObject(element.sprite.name);
                sprintObj.transform.parent = tableGameObject.transform;
                sprintObj.transform.localPosition = element.position;
                var elementRenderer = sprintObj.AddComponent<SpriteRenderer>();
                elementRenderer.sprite = element.sprite;
                elementRenderer.sortingLayerName = element.sortingLayerName;
                elementRenderer.sortingOrder = element.sortingOrder;
            }
        }

        private void SetTheTable()
        {
            // The upgrade list is built once and shared by kitchenware preparation, per-utensil
            // upgrade application and the reset of new flags.
            var upgrades = GetAvailableUpgrades();
            var kitchenWare = PrepareKitchenWare(upgrades);

            SetTableUtensil(kitchenWare, upgrades, kitchenSettings);
        }

        private Kitchenware PrepareKitchenWare(List<Upgrade> upgrades)
        {
            var kitchenWare = new Kitchenware();

            foreach (var upgrade in upgrades)
            {
                var actualUpgradeLevel = Profile.main.GetUpgradeLevel(upgrade.uniqueId, kitchenSettings.uniqueID);
                var newUpgrade = Profile.main.IsNewUpgrade(upgrade.uniqueId, kitchenSettings.uniqueID);
                // Only upgrades with a level above 0 reach here, so the index passed is 0 or more;
                // for example, profile level 3 is passed as 2.
                upgrade.ApplyTo(kitchenWare, actualUpgradeLevel - 1, newUpgrade);
            }

            return kitchenWare;
        }

        private void SetTableUtensil(Kitchenware kitchenware, List<Upgrade> upgrades, KitchenSettings settings)
        {
            // A single BeginLayout covers all three passes, so common, new and old copies of the
            // same utensil take consecutive slots instead of each pass starting again at slot 0.
            layout.BeginLayout();

            SpawnCommonUtensil(kitchenware.CommonUtensils(), upgrades, settings.uniqueID);
            SpawnNewUtensil(kitchenware.NewUtensils(), upgrades, settings.uniqueID);
            SpawnOldUtensil(kitchenware.OldUtensils(), upgrades, settings.uniqueID);

            // Rewrites each upgrade still flagged new with its unchanged level and a false flag;
            // it runs only after new-upgrade utensils have been spawned and animated.
            ResetNewUpgrades(upgrades, settings.uniqueID);

            layout.EndLayout();
        }

        private void SpawnCommonUtensil(IEnumerable<Utensil> common, List<Upgrade> upgrades, string id)
        {
            foreach (var utensil in common)
            {
                SpawnUtensil(utensil, upgrades, id);
            }
        }

        private void SpawnNewUtensil(IEnumerable<Utensil> newu, List<Upgrade> upgrades, string id)
        {
            foreach (var utensil in newu)
            {
                var spawned = SpawnUtensil(utensil, upgrades, id);
                // false keeps the spawned utensil's Utensil components; the animations go on each
                // nested utensil, or on the root if there are none.
                var animations = GetUpgradeAnimationsFor(spawned.gameObject, false);
                foreach (var uAnimation in animations)
                {
                    uAnimation.PlayNewUpgradeAnimation();
                }
            }
        }

        private void SpawnOldUtensil(IEnumerable<Utensil> old, List<Upgrade> upgrades, string id)
        {
            foreach (var utensil in old)
            {
                // Old-upgrade utensils come back as bare GameObjects without their root Utensil
                // component and get no upgrade ApplyTo calls; they are used only for the
                // animation.
                var spawned = SpawnTempUtensil(utensil);
                var animations = GetUpgradeAnimationsFor(spawned, true);
                foreach (var uAnimation in animations)
                {
                    uAnimation.PlayOldUpgradeAnimation();
                }
            }
        }

        /// <summary>
        /// Adds an UpgradeAnimation to the object of every nested Utensil, all pointing at the
        /// spawned root, and marks the first one as first; with no nested utensils, the root itself
        /// gets the single animation. When isTemp is true, each nested Utensil component is
        /// destroyed right after its object gets the animation, leaving plain animated objects.
        /// </summary>
        private List<UpgradeAnimation> GetUpgradeAnimationsFor(GameObject utensil, bool isTemp)
        {
            var utensilsInChildren = GetUtensilsInChildren(utensil.transform);
            if (utensilsInChildren != null && utensilsInChildren.Count > 0)
            {
                var animationsComponent = new List<UpgradeAnimation>(utensilsInChildren.Count);

                for (int i = 0; i < utensilsInChildren.Count; i++)
                {
                    animationsComponent.Add(utensilsInChildren[i].gameObject.AddComponent<UpgradeAnimation>());
                    animationsComponent[i].SetMainObject(utensil);

                    if (isTemp)
                    {
                        // Only the Utensil component is removed, after its GameObject has received
                        // the animation; this list entry is not read again.
                        Object.DestroyImmediate(utensilsInChildren[i]);
                    }
                }
                // Index 0 exists because this branch is entered only when at least one nested
                // utensil was found.
                animationsComponent[0].SetAsFirst();

                return animationsComponent;
            }

            var animation = new List<UpgradeAnimation>()
            {
                utensil.AddComponent<UpgradeAnimation>()
            };

            animation[0].SetAsFirst();
            animation[0].SetMainObject(utensil);
            return animation;
        }

        /// <summary>
        /// Depth-first collection of Utensil components on all descendants, not including the
        /// transform itself; each child comes before its own descendants.
        /// </summary>
        private List<Utensil> GetUtensilsInChildren(Transform transform)
        {
            var utensilsInChildren = new List<Utensil>();

            foreach (Transform child in transform)
            {
                var childUtensil = child.GetComponent<Utensil>();
                if (childUtensil != null)
                {
                    utensilsInChildren.Add(childUtensil);
                }

                utensilsInChildren.AddRange(GetUtensilsInChildren(child));
            }

            return utensilsInChildren;
        }

        private void ResetNewUpgrades(List<Upgrade> upgrades, string kitchenId)
        {
            foreach (var upgrade in upgrades)
            {
                if (Profile.main.IsNewUpgrade(upgrade.uniqueId, kitchenId))
                {
                    Profile.main.SetUpgradeLevel(upgrade.uniqueId, Profile.main.GetUpgradeLevel(upgrade.uniqueId, kitchenSettings.uniqueID), kitchenId, false);
                }
            }
        }

        /// <summary>
        /// Renaming drops the "(Clone)" suffix that Instantiate adds; layout lookup and copy
        /// counting use utensil.name, so without this no slot would match.
        /// </summary>
        private Utensil CreateUtensil(Utensil prefab)
        {
            var utensil = Object.Instantiate(prefab, TableGameObject.transform);
            utensil.name = prefab.name;

            layout.LocateUtensil(utensil);

            return utensil;
        }

        private Utensil SpawnUtensil(Utensil prefab, List<Upgrade> upgrades, string kitchenId)
        {
            var utensil = CreateUtensil(prefab);


            // Each available upgrade's ApplyTo is called on the placed instance with the kitchen
            // id, in the sorted upgrade order.
            foreach (var upgrade in upgrades)
            {
                upgrade.ApplyTo(utensil, kitchenId);
            }

            return utensil;
        }

        private GameObject SpawnTempUtensil(Utensil prefab)
        {
            var utensil = CreateUtensil(prefab);
            // Children that neither are nor contain a Utensil are deactivated so only utensil
            // visuals remain; the root Utensil component is then destroyed and only its GameObject
            // is returned.
            DisableNotUtensilChildren(utensil.transform);

            var gameObject = utensil.gameObject;

            Object.DestroyImmediate(utensil);

            return gameObject;
        }

        private void DisableNotUtensilChildren(Transform transform)
        {
            foreach (Transform child in transform)
            {
                // A child that holds a Utensil, directly or further down, stays active and is
                // recursed into, so the path to every nested utensil stays visible.
                if (child.GetComponent<Utensil>() == null && GetUtensilsInChildren(child).Count == 0)
                {
                    child.gameObject.SetActive(false);
                }
                else
                {
                    DisableNotUtensilChildren(child);
                }
            }
        }

        private List<Upgrade> GetAvailableUpgrades()
        {
            var upgrades = new List<Upgrade>();

            foreach (var upgrade in kitchenSettings.upgradesPack.upgrades)
            {
                if (Profile.main.GetUpgradeLevel(upgrade.uniqueId, kitchenSettings.uniqueID) > 0)
                {
                    upgrades.Add(upgrade);
                }
            }

            // Moves UtensilSlotUpgrade instances after the others, so their ApplyTo calls run last
            // in preparation and spawning; List.Sort is unstable, so the other upgrades may not
            // keep their order among themselves.
            upgrades.Sort((o1, o2) =>
            {
                if (o1 is UtensilSlotUpgrade)
                {
                    return 1;
                }

                if (o2 is UtensilSlotUpgrade)
                {
                    return -1;
                }
                return 0;
            });

            return upgrades;
        }
        private void CreateTrashBin()
        {
            // Spawned at the scene root with no rotation, not under TableGameObject.
            Object.Instantiate(kitchenSettings.trashbin, kitchenSettings.trashBinPosition, Quaternion.identity);
        }
    }
}

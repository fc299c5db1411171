/*
 * Tracks the objects the game shows during the local player's focus activity and turns them on or
 * off according to stored choices. A Harmony patch on SetFocus compares the focus start time
 * before and after the call, and when it changed calls OnActivityStarted. That clears old state,
 * captures the active desk, floating outfit meshes and props into Items, and gathers other props
 * whose names Parts.CanAdd accepts into AddableItems. Follow keeps that capture in step with the
 * focus state and reapplies whenever Choices.Version differs from the version last applied. All
 * state is static and shared by these methods.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace FocusAnywhere
{
    internal static class NoObjects
    {
        /// <summary>
        /// Added is set to true only for entries built for AddableItems, which marks props shown
        /// because they were chosen rather than because the game showed them.
        /// </summary>
        internal sealed class Item
        {
            public GameObject Obj;
            public Part Part;
            public Spot Spot;
            public string Name;
            public string Label;
            public bool Added;
        }

        private static readonly List<Item> Items = new List<Item>();
        private static readonly List<Item> AddableItems = new List<Item>();
        private static PlayerFocusController _player;
        private static bool _captured;
        /// <summary>
        /// Set only when Apply itself cleared the game's IsDesk flag, so Apply restores the flag
        /// only in that case.
        /// </summary>
        private static bool _clearedIsDesk;
        /// <summary>
        /// A value of -1 means no choices have been applied to the current capture yet.
        /// </summary>
        private static int _appliedVersion = -1;

        public static IReadOnlyList<Item> Current => Items;
        public static IReadOnlyList<Item> Addable => AddableItems;
        public static string Activity { get; private set; }

        public static bool Focusing => _captured;

        /// <summary>
        /// Forgets first so that a new activity never inherits items from the previous one.
        /// </summary>
        public static void OnActivityStarted(PlayerFocusController focus)
        {
            Forget();
            if (focus.IsFocus)
            {
                Capture(focus);
                Apply(focus);
            }
        }

        /// <summary>
        /// Drops state once focus ends, and recaptures when nothing is captured or another
        /// controller is passed. If a choice moves Choices.Version from 3 to 4, the next call sees
        /// 4 != 3 and reapplies.
        /// </summary>
        public static void Follow(PlayerFocusController focus)
        {
            if (!focus.IsFocus)
            {
                if (_captured) Forget();
                return;
            }
            if (!_captured || !ReferenceEquals(focus, _player))
            {
                Forget();
                Capture(focus);
            }
            if (_appliedVersion != Choices.Version) Apply(focus);
        }

        private static void Capture(PlayerFocusController focus)
        {
            _player = focus;
            _captured = true;
            _appliedVersion = -1;
            Activity = ActivityKey(focus);

            GameObject desk = Game.Desk(focus);
            // Inactive objects are skipped because they are not part of the activity as the game
            // shows it.
            if (desk != null && desk.activeSelf) Add(desk, Part.Desk);

            PlayerCustomizationController customization = focus._PlayerCustomizationController;
            var outfits = customization != null ? customization.OutfitMeshRenderers : null;
            if (outfits != null)
            {
                foreach (OutfitType type in new[] { OutfitType.FloatingArms, OutfitType.FloatingBody })
                {
                    if (outfits.TryGetValue(type, out SkinnedMeshRenderer renderer)
                        && renderer != null && renderer.gameObject.activeSelf)
                        Add(renderer.gameObject, Part.Floaties);
                }
            }

            List<FocusProps> props = Game.Props(focus);
            if (props != null)
            {
                // The first pass tracks active props that are not already listed. The second pass
                // takes any other prop the name filter allows, active or not, because it skips
                // objects already in either list.
                foreach (FocusProps group in props)
                    if (group._GameObjects != null)
                        foreach (GameObject obj in group._GameObjects)
                            if (obj != null && obj.activeSelf && !Items.Any(item => item.Obj == obj))
                                Add(obj, Parts.Classify(obj, focus.transform));

                foreach (FocusProps group in props)
                    if (group._GameObjects != null)
                        foreach (GameObject obj in group._GameObjects)
                            if (obj != null && Parts.CanAdd(obj.name) && !Items.Any(item => item.Obj == obj)
                                && !AddableItems.Any(item => item.Obj == obj))
                                AddableItems.Add(new Item
                                {
                                    Obj = obj,
                                    Part = Parts.Classify(obj, focus.transform),
                                    Spot = Parts.SpotOf(obj, focus.transform),
                                    Name = obj.name,
                                    Label = Parts.Label(obj.name),
                                    Added = true
                                });

                // Sorting by Spot and then by short label, ignoring case, keeps addable props
                // grouped by where they sit.
                AddableItems.Sort((a, b) => a.Spot != b.Spot
                    ? a.Spot.CompareTo(b.Spot)
                    : string.Compare(Parts.ShortLabel(a.Label), Parts.ShortLabel(b.Label),
                        System.StringComparison.OrdinalIgnoreCase));
            }

            if (Plugin.Settings.DebugLog.Value)
                Plugin.Log.LogInfo("Activity " + (Activity ?? "(unknown)") + " objects: "
                    + (Items.Count == 0 ? "none" : string.Join(", ",
                        Items.Select(item => $"{item.Label} ({item.Name}, {item.Part})")))
                    + $". {AddableItems.Count} others can be added.");
        }

        /// <summary>
        /// Floaties and the desk get fixed labels. Other objects get a label derived from their
        /// name.
        /// </summary>
        private static void Add(GameObject obj, Part part) => Items.Add(new Item
        {
            Obj = obj,
            Part = part,
            Name = obj.name,
            Label = part == Part.Floaties ? "Floatie" : part == Part.Desk ? "Desk" : Parts.Label(obj.name)
        });

        private static string ActivityKey(PlayerFocusController focus)
        {
            TextChannelManager channels = NetworkSingleton<TextChannelManager>.I;
            PlayerAnimationController animation = channels != null ? channels.MainAnimationController : null;
            // Returns null when there is no animation controller, and Choices.Added then receives
            // a null activity.
            return animation == null ? null : $"{focus.FocusType}/{animation.GetState()}";
        }

        /// <summary>
        /// Brings Items in line with Choices.Added for this activity. Added items that are no
        /// longer chosen are deactivated and removed. Chosen names are appended from AddableItems,
        /// and names found there are ignored if absent.
        /// </summary>
        private static void FollowAdded()
        {
            var added = Choices.Added(Activity);

            // Iterates backwards so that RemoveAt does not shift an unvisited item into the index
            // just checked.
            for (int i = Items.Count - 1; i >= 0; i--)
            {
                Item item = Items[i];
                if (!item.Added || added.Contains(item.Name)) continue;
                if (item.Obj != null && item.Obj.activeSelf) item.Obj.SetActive(false);
                Items.RemoveAt(i);
            }
            foreach (string name in added)
            {
                if (Items.Any(item => item.Name == name)) continue;
                Item item = AddableItems.FirstOrDefault(candidate => candidate.Name == name);
                if (item != null) Items.Add(item);
            }
        }

        private static void Apply(PlayerFocusController focus)
        {
            _appliedVersion = Choices.Version;
            FollowAdded();

            bool enabled = Plugin.Settings.Enabled.Value;
            int hidden = 0;
            bool deskHidden = false;
            foreach (Item item in Items)
            {
                if (item.Obj == null) continue;
                // Added items are visible only while the mod is enabled. Captured items are all
                // visible while it is disabled, and otherwise follow Choices.Shown. For example,
                // with the mod enabled and the desk not chosen, the desk is hidden, hidden becomes
                // 1 and deskHidden becomes true.
                bool show = item.Added ? enabled : !enabled || Choices.Shown(item.Part, item.Name);
                if (item.Obj.activeSelf != show) item.Obj.SetActive(show);
                // Only captured items count as hidden, because added ones are extras and not game
                // objects being removed.
                if (!show && !item.Added)
                {
                    hidden++;
                    deskHidden |= item.Part == Part.Desk;
                }
            }

            // Clear the game's IsDesk flag while the desk is hidden, restore it once the desk
            // is shown again, and refresh the pet either way.
            if (deskHidden && focus.IsDesk)
            {
                Game.SetIsDesk(focus, false);
                _clearedIsDesk = true;
                UpdatePet();
            }
            else if (!deskHidden && _clearedIsDesk)
            {
                Game.SetIsDesk(focus, true);
                _clearedIsDesk = false;
                UpdatePet();
            }

            if (Plugin.Settings.DebugLog.Value)
            {
                // The log reports hidden items against the captured count, which excludes added
                // items.
                int added = Items.Count(item => item.Added);
                Plugin.Log.LogInfo($"Activity objects: {hidden} of {Items.Count - added} hidden, {added} added.");
            }
        }

        private static void Forget()
        {
            // Resets every field to the uncaptured state, so the next Capture starts from empty
            // lists.
            Items.Clear();
            AddableItems.Clear();
            Activity = null;
            _player = null;
            _captured = false;
            _clearedIsDesk = false;
            _appliedVersion = -1;
        }

        private static void UpdatePet()
        {
            PetManager pet = NetworkSingleton<PetManager>.I;
            // Lets the pet re-read its state after the desk flag has changed.
            if (pet != null) pet.UpdatePetState(false);
        }
    }

    [HarmonyPatch(typeof(PlayerFocusController), nameof(PlayerFocusController.SetFocus))]
    internal static class NoObjectsSetFocusPatch
    {
        /// <summary>
        /// Records the focus start time before SetFocus runs so that the postfix can tell whether a
        /// new activity began.
        /// </summary>
        private static void Prefix(PlayerFocusController __instance, out System.DateTime __state)
        {
            __state = Game.FocusStart(__instance);
        }

        [HarmonyPriority(Priority.First)]
        private static void Postfix(PlayerFocusController __instance, System.DateTime __state)
        {
            try
            {
                if (!__instance.isOwner) return;
                if (Game.FocusStart(__instance) != __state) NoObjects.OnActivityStarted(__instance);
            }
            catch (System.Exception ex) { Plugin.Log.LogError(ex); }
        }
    }
}

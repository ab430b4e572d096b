/*
 * Drives the speaker portraits of a dialog. OnInit wraps the serialized left and right Image slots
 * once. PrepareActors gives each dialog actor a slot on the side of its entrance and registers the
 * slot by actor ID. SetCurrentActor then highlights the speaker and dims the previous one. A
 * highlighted portrait is scaled to one, tinted white, moved to the active Y and brought to the
 * front; a dimmed one is scaled by nonActiveScale, tinted gray and moved to the inactive Y.
 * ResetActors must run before PrepareActors for each new dialog, because registration uses
 * Dictionary.Add and would throw on an ID left from the previous dialog.
 */
using DG.Tweening;
using Game.Dialogs;
using Game.Kitchen;
using Game.Profiles;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.City.Dialogs
{
    [System.Serializable]
    public class ActorDialogManager
    {
        /// <summary>
        /// Actor ID whose displayed name comes from the player's pet name in the profile when one
        /// is set, instead of from the localized entry.
        /// </summary>
        private const string TEMP_KOSTUL_PUPPY_ID = "PUPPY";

        /// <summary>
        /// Portrait slots per side; a side needs at least as many images as the dialog has actors
        /// entering from it, or InitActors indexes past the end of the wrapper list.
        /// </summary>
        [SerializeField] private Image[] _leftActorImages;
        [SerializeField] private Image[] _rightActorImages;

        /// <summary>
        /// Local Y positions applied by ActivateActor and DeActivateActor; the editor helpers below
        /// use the same values.
        /// </summary>
        [SerializeField] private float _activeYImagePos = 40;
        [SerializeField] private float _deActiveYImagePos = 40;
        [SerializeField]
        [Range(0.1f, 1f)]
        private float nonActiveScale = 0.8f;

        [Tooltip("Actor name")] [SerializeField] private TextMeshProUGUI _actorNameLabel;

        /// <summary>
        /// Maps actor ID to the portrait slot it was given; filled by InitActors, read by
        /// SetCurrentActor and emptied by ResetActors.
        /// </summary>
        private Dictionary<string, ActorImageWrapper> _characterIcons = new Dictionary<string, ActorImageWrapper>(4);

        private List<ActorImageWrapper> _leftSideActors;
        private List<ActorImageWrapper> _rightSideActors;

        /// <summary>
        /// Portrait currently highlighted; null until the first SetCurrentActor after a reset, a
        /// case DeActivateActor accepts.
        /// </summary>
        private ActorImageWrapper _currentActor;

        /// <summary>
        /// Must run before PrepareActors; wrapping an image clears its sprite and disables it, so
        /// every slot starts hidden.
        /// </summary>
        public void OnInit()
        {
            _leftSideActors = new List<ActorImageWrapper>(_leftActorImages.Length);
            _leftSideActors.AddRange(_leftActorImages.Select(i => new ActorImageWrapper(i)));
            _rightSideActors = new List<ActorImageWrapper>(_rightActorImages.Length);
            _rightSideActors.AddRange(_rightActorImages.Select(i => new ActorImageWrapper(i)));
        }
        

        public void PrepareActors(ActorDialogData[] allActors)
        {
            // Actors are grouped by entrance so each side's slots are filled from index zero; any
            // entrance other than Left goes to the right side.
            foreach (IGrouping<KitchenEntrance, ActorDialogData> actorEntranceGroup in allActors.GroupBy(o => o.Entrance))
            {
                InitActors(actorEntranceGroup);
            }

        }

        /// <summary>
        /// устанавливает левых и правых актёров, и прятает их
        /// </summary>
        void InitActors(IGrouping<KitchenEntrance, ActorDialogData> actorDialogDatas)
        {
            List<ActorImageWrapper> whenInit;
            if (actorDialogDatas.Key == KitchenEntrance.Left)
            {
                whenInit = _leftSideActors;
            }
            else
            {
                whenInit = _rightSideActors;
            }

            int index = 0;
            foreach (ActorDialogData actor in actorDialogDatas)
            {
                // Slots are handed out in group order, so the second left-side actor gets
                // _leftSideActors[1]. A time of zero applies the dimmed look at once instead of
                // tweening it.
                whenInit[index].ActorSprite = actor.ActorSprite;
                DeActivateActor(whenInit[index], 0f);
                // Dictionary.Add throws if two actors share an ID.
                _characterIcons.Add(actor.ActorID, whenInit[index]);
                index++;
            }
        }

        /// <summary>
        /// устанавливает на текущего субъекта диалога его портрет
        /// </summary>
        public void SetCurrentActor(string actorNameId, Transform nameBox)
        {
            // Switching only when the speaker changes avoids re-running the tweens for consecutive
            // lines by the same actor; an ID that was never registered throws
            // KeyNotFoundException.
            if (_currentActor != _characterIcons[actorNameId])
            {
                DeActivateActor(_currentActor);
                _currentActor = _characterIcons[actorNameId];
                ActivateActor(_currentActor);
            }

            // The name box follows the speaker by taking the portrait's world X and keeping its
            // own Y and Z.
            SetNameBox(nameBox, _currentActor.XPos);
            SetActorName(actorNameId);
        }

        private void SetNameBox(Transform nameBox, float xPos)
        {
            Vector3 v3 = nameBox.position;
            v3.x = xPos;
            nameBox.position = v3;
        }

        void SetActorName(string actorNameId)
        {
            string actorName = null;
            if (actorNameId == TEMP_KOSTUL_PUPPY_ID)
            {
                // A null or empty pet name falls back to the localized UI/ entry for the ID.
                actorName = string.IsNullOrEmpty(Profile.main.PetName) ? LocalizationManager.GetTranslation($"UI/{actorNameId}") : Profile.main.PetName;
            }
            else
            {
                actorName = LocalizationManager.GetTranslation($"UI/{actorNameId}");
            }
            _actorNameLabel.text = actorName;
        }

        /// <summary>
        /// Clearing each assigned sprite also disables its image, so slots the next dialog does not
        /// use stay hidden.
        /// </summary>
        public void ResetActors()
        {
            foreach (KeyValuePair<string, ActorImageWrapper> item in _characterIcons)
            {
                item.Value.ActorSprite = null;
            }

            _characterIcons.Clear();
            _currentActor = null;
        }

        /// <summary>
        /// Tweens last half a second by default; SetAsLastSibling draws the speaker above the other
        /// portraits under the same parent.
        /// </summary>
        void ActivateActor(ActorImageWrapper actor, float time = 0.5f)
        {
            actor.Do(Vector3.one, _activeYImagePos, Color.white, time);
            actor.OnFront();
        }

        void DeActivateActor(ActorImageWrapper actor, float time = 0.5f)
        {
            if (actor == null)
                return;
            actor.Do(Vector3.one * nonActiveScale, _deActiveYImagePos, Color.gray, time);
        }

        /// <summary>
        ///  EDITOR ONLY
        /// </summary>
        public void SetNormalScale()
        {
            // Only the left-side images are changed, giving an editor preview of the active look.
            foreach (Image i in _leftActorImages)
            {
                i.transform.localScale = Vector3.one;
                Vector3 lv3 = i.transform.localPosition;
                lv3.y = _activeYImagePos;
                i.transform.localPosition = lv3;
            }
        }

        /// <summary>
        ///  EDITOR ONLY
        /// </summary>
        public void SetNotScale()
        {
            // Only the left-side images are changed, giving an editor preview of the dimmed look.
            foreach (Image i in _leftActorImages)
            {
                i.transform.localScale = Vector3.one * nonActiveScale;
                Vector3 lv3 = i.transform.localPosition;
                lv3.y = _deActiveYImagePos;
                i.transform.localPosition = lv3;
            }
        }

        /// <summary>
        /// Wraps one portrait Image and applies its sprite, tint, scale and Y position.
        /// </summary>
        private class ActorImageWrapper
        {
            private Transform _imageTransform;
            private Image _image;

            /// <summary>
            /// Setting null hides the image; a non-null sprite enables it and resizes the rect to
            /// the sprite's native size.
            /// </summary>
            public Sprite ActorSprite
            {
                set
                {
                    if (_image.sprite != value)
                    {
                        _image.sprite = value;
                    }

                    if (value == null)
                    {
                        _image.enabled = false;
                        return;
                    }
                    _image.enabled = true;
                    _image.SetNativeSize();
                }
            }


            /// <summary>
            /// World-space X, the same space SetNameBox writes to.
            /// </summary>
            public float XPos
            {
                get
                {
                    return _imageTransform.position.x;
                }
            }

            public ActorImageWrapper(Image image)
            {
                _image = image;
                _imageTransform = _image.rectTransform;
                ActorSprite = null;
            }



            public void Do(Vector3 scale, float ypos, Color color, float time = 0.5f)
            {
                if ((_imageTransform.localScale.y == ypos))
                    return;
                // Keeps a mirrored portrait mirrored: with localScale.x of -1 and nonActiveScale
                // 0.8, the target becomes (-0.8, 0.8, 0.8).
                scale.x *= Mathf.Sign(_imageTransform.localScale.x) ;
                // The tint changes at once, even when scale and position are tweened.
                _image.color = color;
                // A positive time tweens scale and local Y with DOTween; zero or less sets both
                // directly.
                if (time > 0f)
                {
                    _imageTransform.DOScale(scale, time);
                    _imageTransform.DOLocalMoveY(ypos, time);
                }
                else
                {
                    _imageTransform.localScale = scale;
                    Vector3 lv3 = _imageTransform.localPosition;
                    lv3.y = ypos;
                    _imageTransform.localPosition = lv3;
                }
            }

            public void OnFront()
            {
                _imageTransform.SetAsLastSibling();
            }
        }
    }
}

/*
 * Tutorial overlay that dims the screen, highlights up to two zones, and shows an animated
 * pointing hand and a dialog line as described by TutorialUIParameters. UpdateUI toggles each
 * element and sets raycast blocking. It then positions the circles and hand, each at a fixed local
 * position or on a named object, and places the dialog. Click callbacks go to a
 * TutorialClicksRegistrator that Update ticks every frame. The hand animation loops in a coroutine
 * that stops when a new hand animation starts or the popup closes.
 */
using System.Collections;
using Spine.Unity;
using Core.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Game;
using Game.Tutorial;
using TMPro;
using Core;
using I2.Loc;
using UnityEngine.UI;
using Core.Utils;
using Game.Audio;

namespace UI.Tutorial
{
    public class TutorialPopup : Popup
    {
        [Header("TutorialPopup Settings")] [SerializeField] [Tooltip("The main tutorial circle.")]
        private TutorialCircle circle;

        [SerializeField] [Tooltip("The image of the tutorial circle.")]
        private Image circleImage;

        [SerializeField] [Tooltip("Transform component of the tutorial dialog.")]
        private Transform dialogTransform;

        [SerializeField] [Tooltip("Text component of the tutorial dialog.")]
        private TextMeshProUGUI dialogText;

        [SerializeField] [Tooltip("The blackout image for situations when circle is not visible.")]
        private GameObject blackoutGO;

        [SerializeField] [Tooltip("The image of the additional light zone.")]
        private Transform additionalCircleTransform;

        [SerializeField] [Tooltip("The gameobject of the blackout of the single circle.")]
        private Image singleCircleBlackout;

        [SerializeField] [Tooltip("The mask connected to the first circle.")]
        private Image firstCircleMask;

        [SerializeField] [Tooltip("Transform component of the tutorial hand.")]
        private SkeletonGraphic handAnimation;

        [SerializeField]
        private Image blockImage;

        /// <summary>
        /// Alpha of the single-circle blackout as first seen. It is cached because SetCircles sets
        /// that alpha to 0 whenever a second circle is shown.
        /// </summary>
        private float blackoutAlfa;

        private TutorialClicksRegistrator clicksRegistrator;

        private Coroutine handAnimCoroutine;

        private void OnEnable()
        {
            // Advances the hand skeleton by zero time so its pose matches the current animation
            // state when the popup is enabled.
            handAnimation.Update(0);
        }

        private void Update()
        {
            if (gameObject.activeInHierarchy)
            {
                clicksRegistrator.Update();
            }
        }

        protected override void InitUI()
        {
            clicksRegistrator = new TutorialClicksRegistrator();
            // Stops the looping hand animation coroutine when the popup closes.
            onClosed += StopAllCoroutines;

            // Outside the kitchen scene, opening the popup also asks the tutorial controller to
            // show the next independent tutorial.
            if (SceneManager.GetActiveScene().name !=
                SceneLoader.GetSceneName(Game.Scene.Kitchen))
            {
                TutorialController.main.TryShowNextIndependentTutorial();
            }
        }

        public void UpdateUI(TutorialUIParameters tutorialUIParameters,
                                  System.Action onClickTutorial,
                                  System.Action<int> onRegisterClicks)
        {
            handAnimation.gameObject.SetActive(tutorialUIParameters.handParameters.isShown);
            dialogTransform.gameObject.SetActive(tutorialUIParameters.dialogParameters.isShown);
            blackoutGO.SetActive(tutorialUIParameters.dialogParameters.isBlackoutShown);

            SetCircles(tutorialUIParameters);

            // blockImage catches raycasts only when no main circle is shown, and dontBlockRaycast
            // turns that off entirely.
            if (tutorialUIParameters.dontBlockRaycast)
            {
                blockImage.raycastTarget = false;
            }
            else
            {
                blockImage.raycastTarget = !tutorialUIParameters.circleParameters.isShown;
            }

            if (tutorialUIParameters.circleParameters.isShown)
            {
                SetCircleParameters(tutorialUIParameters.circleParameters);
            }

            if (tutorialUIParameters.handParameters.isShown)
            {
                SetHandParameters(tutorialUIParameters.handParameters);
            }

            if (tutorialUIParameters.dialogParameters.isShown)
            {
                SetDialogParameters(tutorialUIParameters.dialogParameters);
            }

            if (tutorialUIParameters.secondCircleParameters.isShown)
            {
                SetAdditionalZone(tutorialUIParameters.secondCircleParameters,
                    tutorialUIParameters.circleParameters.isShown);
            }

            clicksRegistrator.SetActions(onClickTutorial, onRegisterClicks);
        }

        private void SetCircles(TutorialUIParameters tutorialUIParameters)
        {
            var isCircleShown = tutorialUIParameters.circleParameters.isShown;
            var isSecondCircleShown = tutorialUIParameters.secondCircleParameters.isShown;
            // The circle object stays active whenever either zone is shown, but its image and mask
            // are enabled only for the main circle.
            var showBlackout = isCircleShown || isSecondCircleShown;

            circleImage.gameObject.SetActive(showBlackout);
            circleImage.enabled = isCircleShown;
            firstCircleMask.enabled = isCircleShown;
            additionalCircleTransform.gameObject.SetActive(isSecondCircleShown);

            // A recorded alpha of 0 counts as not yet cached, so it is read from the image on the
            // first call.
            if (blackoutAlfa == 0f)
            {
                blackoutAlfa = singleCircleBlackout.color.a;
            }

            var color = singleCircleBlackout.color;
            if (isSecondCircleShown)
            {
                // With a second zone, the single-circle blackout is made transparent; otherwise
                // its cached alpha is restored.
                color.a = 0f;
            }
            else
            {
                color.a = blackoutAlfa;
            }

            singleCircleBlackout.color = color;
        }

        private void SetPositionInUI(Transform uiElement, TutorialPositionParameters posParameters)
        {
            var position = posParameters.position;
            // A non-zero position becomes the local position directly. (0, 0) therefore cannot be
            // given explicitly and instead triggers a lookup of the object named in the
            // parameters.
            if (position != Vector2.zero)
            {
                uiElement.localPosition = position;
                return;
            }
            var foundObject = GameObjectUtils.FindByName(posParameters.ObjectName, posParameters.HasUpgardes);

            if (foundObject == null)
            {
                Debug.LogWarning("FindByName " + posParameters.ObjectName + " on scene not found");
                return;
            }

            // UI objects use their world position, with the offset divided by 100: an offset of
            // (50, -20) moves the element by (0.5, -0.2) in world units.
            if (foundObject.transform is RectTransform rectTransform)
            {
                uiElement.position = foundObject.transform.position + new Vector3(posParameters.Offset.x,
                    posParameters.Offset.y,
                    0) / 100;
                return;
            }

            // Objects outside the UI are mapped to an anchored position on the popup canvas and
            // offset there in canvas units. uiElement must be a RectTransform on this path.
            var positionToProcess = foundObject.transform.position;
            var posOnCanvas = UIUtils.GetRectPositionForTransform(PopupController.main.Canvas, positionToProcess);
            (uiElement as RectTransform).anchoredPosition = posOnCanvas + posParameters.Offset;
        }

        private void SetCircleParameters(TutorialPositionParameters circleParameters)
        {
            SetPositionInUI(circleImage.transform, circleParameters);
            circleImage.transform.localScale = Vector3.one * circleParameters.scale;
        }

        private void SetHandParameters(TutorialHandParameters handParameters)
        {
            SetPositionInUI(handAnimation.transform, handParameters);
            SetHandReflection(handParameters.isReflected);

            if (!string.IsNullOrEmpty(handParameters.animationName))
            {
                // Reinitializes the skeleton and stops any previous loop before starting the new
                // clip, so only one hand loop runs at a time.
                handAnimation.Initialize(true);
                if (handAnimCoroutine != null)
                {
                    StopCoroutine(handAnimCoroutine);
                }
                handAnimCoroutine = StartCoroutine(LoopAndDelayHandAnim(handParameters.animationName));
            }
        }

        private IEnumerator LoopAndDelayHandAnim(string animClipName)
        {
            // Plays the clip once on track 0 with the tap sound and waits, checking at each frame
            // end, until it completes. It then pauses 1.5 seconds and runs itself again, so the
            // loop lasts until the coroutine is stopped.
            var anim = handAnimation.AnimationState.SetAnimation(0, animClipName, false);
            KitchenSoundController.main.PlayOneShot(SoundPlayKeys.TAPTAP, PlaySoundMode.CanBePaused);

            while (!anim.IsComplete)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(1.5f);
            yield return LoopAndDelayHandAnim(animClipName);
        }

        private void SetDialogParameters(TutorialDialogParameters dialogParameters)
        {
            dialogTransform.localPosition   = dialogParameters.position;
            dialogText.text = LocalizationManager.GetTranslation("Tutorial/" + dialogParameters.text);
        }

        private void SetAdditionalZone(TutorialPositionParameters secondCircleParameters, bool isCircleVisible)
        {
            // With the main circle visible, the second zone is placed on its own. Otherwise the
            // circle transform, whose image SetCircles has disabled, is moved to the target, and
            // the second zone is reset to its local origin.
            if (isCircleVisible)
            {
                SetPositionInUI(additionalCircleTransform, secondCircleParameters);
            }
            else
            {
                SetPositionInUI(circleImage.transform, secondCircleParameters);
                additionalCircleTransform.localPosition = Vector3.zero;
            }

            additionalCircleTransform.localScale = Vector3.one * secondCircleParameters.scale;
        }

        private void SetHandReflection(bool isHandReflected)
        {
            // A reflected hand is mirrored horizontally by a negative X scale, and any earlier
            // scale is replaced.
            var scale = Vector3.one;
            if (isHandReflected)
            {
                scale.x = -1;
            }

            handAnimation.transform.localScale = scale;
        }

        public void OnSkipTutorial()
        {
            // Skipping ends all tutorials at once, not just the current one, and leaves for the
            // meta scene.
            PopupController.main.Close("tutorial");
            TutorialController.main.FinishAllTutorials();
            SceneLoader.LoadMetaScene();
        }

        /// <summary>
        /// The escape button is ignored while the tutorial is shown.
        /// </summary>
        public override void OnEscapeButton()
        {
        }
    }
}

/*
 * Animates UI objects flying across a canvas with DOTween: coins, gems, booster icons, quest
 * cards, hearts and stars travel from a start point to a bar or button, and a set of buttons can
 * slide off screen and back. Curved flights borrow a Bezier curve from a CurvaPool, rewrite its
 * endpoints, follow it and return it on completion; the rest tween anchored positions in a
 * straight line. World points become uiCanvas-local through InverseTransformPoint. The single
 * starAnimation graphic is shared by both star methods, while coins, hearts and spending stars are
 * fresh prefab instances destroyed when their tween completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Utils;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace UI.UIEffects
{
    /// <summary>
    /// Awake must run before any curved flight, because the curve pools are created there.
    /// </summary>
    public class FlyingTweenFabric : MonoBehaviour, ITweenEffects
    {
        [SerializeField]
        private EarnStarSettings EarnStarSettings;

        [Header("Prefabs")]
        [Tooltip("The prefab of the star for animation of spending stars.")]
        [SerializeField]
        private GameObject starPrefab;

        [Tooltip("The prefab of the heart for animation")]
        [SerializeField]
        private GameObject heartPrefab;

        [Tooltip("The prefab of the coin.")]
        public GameObject coinPrefab;

        [Header("Infrastructure")]
        [Tooltip("The parent canvas of all widgets on the scene.")]
        [SerializeField]
        private RectTransform uiCanvas;

        [Tooltip("The coins bar transform. The end point of the flying animation.")]
        [SerializeField]
        private RectTransform coinsImageTransform;

        [Tooltip("The gems bar transform. The end point of the flying animation.")]
        [SerializeField]
        private RectTransform gemsImageTransform;

        [Tooltip("The transform of the star bar's image used to play animation of the star.")]
        [SerializeField]
        private RectTransform _starBarImage;

        [Tooltip("The transform of the heart bar's image used to play animation")]
        [SerializeField]
        private RectTransform _heartBarImage;

        [Tooltip("The transform of the play button. Used to play rewards flying animation.")]
        [SerializeField]
        private RectTransform playButton;

        [Tooltip("The transform of the questbook button. Used to play task card flying animation.")]
        [SerializeField]
        private RectTransform _buttonquestsButton;

        [Tooltip("Used to animate star earning.")]
        [SerializeField]
        private SkeletonGraphic starAnimation;

        [Tooltip("The maximum  offset from the center of spawner.")]
        [SerializeField]
        private Vector2 offsetForRandeomPosition = new Vector2(320, 100);

        /// <summary>
        /// This array, curvasToCenterScreen, curvasToQuestBookBtn and curveToCompleteBtn each seed
        /// a pool in Awake; an array's length caps how many flights of that kind can follow a curve
        /// at once.
        /// </summary>
        [SerializeField]
        private BezierCurve[] curvasToPlayBtn;

        [SerializeField]
        private BezierCurve[] curvasToCenterScreen;

        [SerializeField]
        private BezierCurve[] curvasToQuestBookBtn;

        [SerializeField]
        private BezierCurve[] curveToOffScreen;

        [SerializeField]
        private BezierCurve[] curveToCompleteBtn;

        private CurvaPool curveToCenterScreen;

        private CurvaPool curveToPlayPool;

        private CurvaPool curveToQuestbtnPool;

        private CurvaPool curvePoolToCompleteBtn;

        [SerializeField]
        private RectTransform[] _OffScreenBtns;

        /// <summary>
        /// Filled on the first ToOffScreen call and never refreshed, so FromOffScreen always
        /// returns buttons to where they were at that call.
        /// </summary>
        private Vector2[] _OffScreenBtnsStartPos;

        /// <summary>
        /// Activates every direct child, builds the four pools, hides and freezes the star graphic,
        /// and moves this object last among its siblings so Unity UI draws it on top.
        /// </summary>
        private void Awake()
        {
            foreach (Transform item in transform)
            {
                item.gameObject.SetActive(true);
            }

            curveToPlayPool = new CurvaPool(curvasToPlayBtn);
            curveToQuestbtnPool = new CurvaPool(curvasToQuestBookBtn);
            curvePoolToCompleteBtn = new CurvaPool(curveToCompleteBtn);
            curveToCenterScreen = new CurvaPool(curvasToCenterScreen);
            ResetSpineStarAnimation();
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Editor command that replaces curvasToPlayBtn with five new two-point curves under this
        /// object, from its position to the scene object named "PlayBtn"; it throws if that object
        /// is absent.
        /// </summary>
        [ContextMenu("CreateCurvas")]
        private void CreateCurvas()
        {
            curvasToPlayBtn = new BezierCurve[5];
            var colors = new Color[]
            {
                Color.blue, Color.red, Color.green, Color.magenta, Color.yellow
            };

            for (var i = 0; i < 5; i++)
            {
                var curve = new GameObject($"Curva{i + 1}").AddComponent<BezierCurve>();
                curve.drawColor = colors[i];
                curve.transform.SetParent(transform);
                curve.transform.localPosition = Vector3.zero;
                curve.transform.localScale = Vector3.one;
                var pointStart = curve.AddPointAt(transform.position);
                pointStart.handle1 = new Vector3(2.328016f, 4.977566f, 0.0f);
                pointStart.handle2 = new Vector3(-2.328016f, -4.977566f, 0.0f);
                var pointEnd = curve.AddPointAt(GameObject.Find("PlayBtn").transform.position);
                pointEnd.handle1 = new Vector3(-6.669338f, -3.49363f, 0.0f);
                pointEnd.handle2 = new Vector3(6.669338f, 3.49363f, 0.0f);
                curvasToPlayBtn[i] = curve;
            }
        }

        /// <summary>
        /// Moves flyingTransform from its current world position to endPos while tweening its
        /// scale; InQuad easing over the whole sequence makes the motion start slowly and speed up.
        /// </summary>
        private void FlyWithCurvaTo(RectTransform flyingTransform, CurvaPool pool, Vector3 endPos, Vector3 scale, float duration, TweenCallback onComplete)
        {
            // Get returns null once every curve of the pool is in use; such a flight then
            // moves in a straight line instead of along a curve.
            var curve = pool.Get(flyingTransform.position, endPos);
            if (curve == null)
            {
                DOTween.Sequence().Append(flyingTransform.DOMove(endPos, duration))
                    .Join(flyingTransform.DOScale(scale, duration))
                    .SetEase(Ease.InQuad)
                    .OnComplete(onComplete);
                return;
            }

            // Appended after the caller's callback, so the curve goes back to the pool once that
            // callback has run on completion.
            onComplete += () => pool.Return(curve);

            // The value tweens from 0 to 100, snapped to whole numbers by SetOptions(true), and is
            // scaled by 0.01 into the curve parameter. For example, x = 50 gives GetPointAt(0.5),
            // and the flight visits 101 points in total.
            DOTween.Sequence().Append(DOTween.To(() => 0f, x =>
                        { flyingTransform.position = curve.GetPointAt(x * 0.01f); }, 100f, duration)
                    .SetOptions(true))
                .Join(flyingTransform.DOScale(scale, duration))
                .SetEase(Ease.InQuad)
                .OnComplete(onComplete);
        }

        /// <summary>
        /// The card keeps its world position when reparented, then follows a quest-button curve
        /// while shrinking to zero.
        /// </summary>
        public void FlyCardToQuestBtn(RectTransform myTransform, float flyDuration, TweenCallback onComplete)
        {
            myTransform.SetParent(uiCanvas);
            FlyWithCurvaTo(myTransform, curveToQuestbtnPool, _buttonquestsButton.position, Vector3.zero, flyDuration, onComplete);
        }

        /// <summary>
        /// Coins and gems fly straight to their bar and shrink near the end; boosters follow a
        /// play-button curve down to zero scale. Any other value starts no tween but still
        /// reparents the icon.
        /// </summary>
        public void FlyReward(RectTransform rewardRewardIconTransform, RewardType rewardType, float duration, TweenCallback onEndTweeen)
        {
            switch (rewardType)
            {
                case RewardType.Coins:

                    GetFlyAndScaleTween(rewardRewardIconTransform, coinsImageTransform, duration, onEndTweeen);
                    break;
                case RewardType.Gems:

                    GetFlyAndScaleTween(rewardRewardIconTransform, gemsImageTransform, duration, onEndTweeen);
                    break;
                case RewardType.Boosters:
                    FlyWithCurvaTo(rewardRewardIconTransform, curveToPlayPool, playButton.position, Vector3.zero, duration, onEndTweeen);
                    break;
            }

            rewardRewardIconTransform.SetParent(uiCanvas);
        }

        /// <summary>
        /// The center anchors make anchoredPosition an offset from the middle of the parent rect.
        /// Starting at 80% of duration, the scale drops to a tenth of its value at call time over
        /// 0.4 × duration. For example, with duration 1 the move ends at 1.0, the shrink runs from
        /// 0.8 to 1.2, and onComplete fires at 1.2.
        /// </summary>
        private void GetFlyAndScaleTween(RectTransform flyTransform, RectTransform finishTransform, float duration, TweenCallback onComplete)
        {
            var flyPosOnCanvas = uiCanvas.InverseTransformPoint(finishTransform.position);
            flyTransform.anchorMin = new Vector2(0.5f, 0.5f);
            flyTransform.anchorMax = new Vector2(0.5f, 0.5f);
            DOTween.Sequence().Append(flyTransform.DOAnchorPos(flyPosOnCanvas, duration))
                .Insert(duration * 0.8f, flyTransform.DOScale(flyTransform.localScale * 0.1f, duration * 0.4f))
                .OnComplete(onComplete);
        }

        /// <summary>
        /// Places the shared star at a random canvas point at apearStartScale and plays the appear
        /// tween. Only after that does it read the star bar's position and fly there. Callbacks
        /// then run in order: the caller's onkill, the reparent back under this object, and
        /// ResetSpineStarAnimation.
        /// </summary>
        public void PlayStarEarnAnimationAfterLevel(TweenCallback onkill)
        {
            var starTransform = starAnimation.rectTransform;
            onkill += () => starTransform.SetParent(transform);
            starTransform.SetParent(uiCanvas);
            starTransform.anchoredPosition = GetRandomPosition();
            starTransform.localScale = new Vector3(EarnStarSettings.apearStartScale,
                EarnStarSettings.apearStartScale,
                EarnStarSettings.apearStartScale);

            starAnimation.gameObject.SetActive(true);
            AppearStartTween(starTransform, () =>
            {
                var anchorPos = uiCanvas.InverseTransformPoint(_starBarImage.position);
                GetFlyingSeq(starTransform, anchorPos, onkill);
            });
        }

        /// <summary>
        /// Starts the shared star at the star bar with flyingEndScale, the size the earn flight
        /// ends at. It then follows a complete-button curve to the world point position in one
        /// second while shrinking to 0.2, and afterwards returns under this object hidden.
        /// </summary>
        public void PlayStarСonsumptionAnimation(TweenCallback onkill, Vector3 position)
        {
            var starTransform = starAnimation.rectTransform;
            onkill += () =>
            {
                starTransform.SetParent(transform);
                starAnimation.gameObject.SetActive(false);
            };
            starTransform.SetParent(uiCanvas);
            starTransform.anchoredPosition = uiCanvas.InverseTransformPoint(_starBarImage.position);

            starTransform.localScale = new Vector3(EarnStarSettings.flyingEndScale,
                EarnStarSettings.flyingEndScale,
                EarnStarSettings.flyingEndScale);
            starAnimation.gameObject.SetActive(true);
            FlyWithCurvaTo(starTransform, curvePoolToCompleteBtn, position, new Vector3(0.2f, 0.2f, 0.2f), 1f, onkill);
        }

        /// <summary>
        /// Puts a caller-owned object under uiCanvas at world point startPos and scale 0.2, then
        /// grows it to full size along a center-screen curve to endPos over 1.5 seconds before
        /// reparenting it to parent.
        /// </summary>
        public void PlayChapterRewardAnimation(TweenCallback onkill, Transform parent, RectTransform objTransform, Vector3 startPos, Vector3 endPos)
        {
            onkill += () => objTransform.SetParent(parent);
            objTransform.SetParent(uiCanvas);
            objTransform.anchoredPosition = uiCanvas.InverseTransformPoint(startPos);

            objTransform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

            FlyWithCurvaTo(objTransform, curveToCenterScreen, endPos, Vector3.one, 1.5f, onkill);
        }

        /// <summary>
        /// After delayBeforeScale, scales the star to apearEndScale; the inner tween's completion
        /// sets the Spine time scale to 1, so the animation starts playing once the star reaches
        /// that size.
        /// </summary>
        private void AppearStartTween(Transform starTransform, TweenCallback onComplete)
        {
            DOTween.Sequence().PrependInterval(EarnStarSettings.delayBeforeScale)
                .Append(starTransform.DOScale(EarnStarSettings.apearEndScale, EarnStarSettings.apeareScaleDuration).OnComplete(StartSpineStarAnimation))
                .OnComplete(onComplete);
        }

        /// <summary>
        /// After delayBeforeFlying, the star moves, scales and turns a full turn clockwise together
        /// over flyingDuration. It then punches by 20% of the scale it had when this sequence was
        /// built. The reset is appended after every callback already on onComplete.
        /// </summary>
        private void GetFlyingSeq(RectTransform starTransform, Vector2 anchorPos, TweenCallback onComplete)
        {
            onComplete += ResetSpineStarAnimation;
            DOTween.Sequence().PrependInterval(EarnStarSettings.delayBeforeFlying)
                .Append(starTransform.DOAnchorPos(anchorPos, EarnStarSettings.flyingDuration))
                .Join(starTransform.DOScale(EarnStarSettings.flyingEndScale, EarnStarSettings.flyingDuration))
                .Join(starTransform.DOLocalRotate(new Vector3(0, 0, -360), EarnStarSettings.flyingDuration, RotateMode.LocalAxisAdd))
                .Append(starTransform.DOPunchScale(starTransform.localScale * 0.2f, 0.2f))
                .OnComplete(onComplete);
        }

        private void StartSpineStarAnimation()
        {
            starAnimation.timeScale = 1;
        }

        /// <summary>
        /// The skeleton is re-initialized and frozen with time scale 0; StartSpineStarAnimation
        /// resumes it by setting the time scale back to 1.
        /// </summary>
        private void ResetSpineStarAnimation()
        {
            starAnimation.Initialize(true);
            starAnimation.timeScale = 0;
            starAnimation.gameObject.SetActive(false);
        }

        /// <summary>
        /// Spawns one coin per started 100, each at a random canvas point. For example, 250 gives
        /// CeilToInt(2.5) = 3 coins and 0 gives none. A count of -100 or below yields a negative
        /// array length, which throws.
        /// </summary>
        public void PlayCoinsEarnAnimation(int coins, bool delay, Action onFinishAnimation)
        {
            var coinsAmount = Mathf.CeilToInt(coins / 100f);
            var coinsObjects = new RectTransform[coinsAmount];

            for (var i = 0; i < coinsAmount; i++)
            {
                coinsObjects[i] = Instantiate(coinPrefab, uiCanvas).GetComponent<RectTransform>();
                coinsObjects[i].localPosition = GetRandomPosition();
            }

            StartCoroutine(StartFlyingAnimation(coinsObjects, delay, onFinishAnimation));
        }

        /// <summary>
        /// Earlier coins get longer, more varied timings: coin 0 flies for 0.3–0.8 s and waits
        /// 0.3–1.3 s, while coin 9 flies for 0.30–0.35 s and waits 0.30–0.40 s. callBack runs after
        /// the last wait whether or not the final coin has landed, and not at all if the coroutine
        /// stops, for instance when this object is disabled.
        /// </summary>
        private IEnumerator StartFlyingAnimation(RectTransform[] coinsObjects, bool startDelay, Action callBack)
        {
            if (startDelay)
            {
                yield return new WaitForSeconds(1.5f);
            }

            var i = 0;
            foreach (var flyCoin in coinsObjects)
            {
                var flyingDuration = (UnityEngine.Random.Range(0.0f, 0.5f) / (i + 1)) + 0.3f;

                GetFlyAndScaleTween(flyCoin, coinsImageTransform, flyingDuration, () =>
                {
                    DestroyTransform(flyCoin);
                });
                var startingDelay = (UnityEngine.Random.Range(0.0f, 1.0f) / (i + 1)) + 0.3f;
                startingDelay = Mathf.Min(startingDelay, 1.6f);
                i++;
                yield return new WaitForSeconds(startingDelay);
            }

            callBack?.Invoke();
        }

        /// <summary>
        /// A new star flies from the star bar to the world point endposStar in 1.5 seconds, adding
        /// a full turn and scaling to 0.55. OnKill also fires after a normal completion, so
        /// onKillCallback runs either way.
        /// </summary>
        public void CreateSpendTweenStar(Vector3 endposStar, float delay, TweenCallback onKillCallback = null)
        {
            var newStar = Instantiate(starPrefab, uiCanvas).GetComponent<RectTransform>();
            newStar.anchoredPosition = uiCanvas.InverseTransformPoint(_starBarImage.position);
            var seq = DOTween.Sequence().PrependInterval(delay)
                .Append(newStar.DOAnchorPos(uiCanvas.InverseTransformPoint(endposStar), 1.5f))
                .Join(newStar.DORotate(new Vector3(0, 0, 360), 1.5f, RotateMode.LocalAxisAdd))
                .Join(newStar.DOScale(0.55f, 1.5f))
                .OnComplete(() => DestroyTransform(newStar));

            if (onKillCallback != null)
            {
                seq.OnKill(onKillCallback);
            }
        }

        /// <summary>
        /// The destroy is attached to the inner move tween, while onEndCallback runs through the
        /// sequence's OnKill, on completion or on an early kill.
        /// </summary>
        public void RestoreHeartTween(Vector3 startPosition, TweenCallback onEndCallback)
        {
            var heart = Instantiate(heartPrefab, uiCanvas).GetComponent<RectTransform>();
            heart.anchoredPosition = uiCanvas.InverseTransformPoint(startPosition);

            var seq = DOTween.Sequence()
                .Append(heart.DOAnchorPos(uiCanvas.InverseTransformPoint(_heartBarImage.position), 1.5f)
                    .OnComplete(() => DestroyTransform(heart)))
                .Join(heart.DORotate(new Vector3(0, 0, 360), 1.5f, RotateMode.LocalAxisAdd));

            if (onEndCallback != null)
            {
                seq.OnKill(onEndCallback);
            }
        }

        private void DestroyTransform(Transform animatedTransform)
        {
            Destroy(animatedTransform.gameObject);
        }

        /// <summary>
        /// Returns a uniform point in the rectangle ±offsetForRandeomPosition; with the default, x
        /// falls in [-320, 320] and y in [-100, 100].
        /// </summary>
        private Vector2 GetRandomPosition()
        {
            var x = UnityEngine.Random.Range(-offsetForRandeomPosition.x, offsetForRandeomPosition.x);
            var y = UnityEngine.Random.Range(-offsetForRandeomPosition.y, offsetForRandeomPosition.y);

            return new Vector2(x, y);
        }

        /// <summary>
        /// Slides each button by three times its size over one second, in a direction chosen by its
        /// anchor preset; any other preset stays put. For example, a TopLeft button of size 100 ×
        /// 50 moves by (-300, +150).
        /// </summary>
        public void ToOffScreen()
        {
            // Start positions are captured only once, so a repeated call without FromOffScreen
            // pushes buttons a further three sizes from where they currently are.
            if (_OffScreenBtnsStartPos == null)
            {
                _OffScreenBtnsStartPos = new Vector2[_OffScreenBtns.Length];

                for (var i = 0; i < _OffScreenBtns.Length; i++)
                {
                    _OffScreenBtnsStartPos[i] = _OffScreenBtns[i].anchoredPosition;
                }
            }

            for (var i = 0; i < _OffScreenBtns.Length; i++)
            {
                switch (_OffScreenBtns[i].GetAnchor())
                {
                    case AnchorPresets.BottomLeft:
                    case AnchorPresets.MiddleLeft:
                        _OffScreenBtns[i].DOAnchorPos(_OffScreenBtns[i].anchoredPosition - new Vector2(_OffScreenBtns[i].sizeDelta.x * 3, 0), 1);
                        break;
                    case AnchorPresets.BottomRight:
                        _OffScreenBtns[i].DOAnchorPos(_OffScreenBtns[i].anchoredPosition + new Vector2(_OffScreenBtns[i].sizeDelta.x * 3, 0), 1);
                        break;
                    case AnchorPresets.TopLeft:
                        _OffScreenBtns[i].DOAnchorPos(_OffScreenBtns[i].anchoredPosition - new Vector2(_OffScreenBtns[i].sizeDelta.x * 3, -_OffScreenBtns[i].sizeDelta.y * 3), 1);
                        break;
                    case AnchorPresets.TopRight:
                        _OffScreenBtns[i].DOAnchorPos(_OffScreenBtns[i].anchoredPosition + new Vector2(_OffScreenBtns[i].sizeDelta.x * 3, _OffScreenBtns[i].sizeDelta.y * 3), 1);
                        break;
                }
            }
        }

        /// <summary>
        /// Depends on ToOffScreen having run at least once, since that call stores the target
        /// positions.
        /// </summary>
        public void FromOffScreen()
        {
            for (var i = 0; i < _OffScreenBtns.Length; i++)
            {
                _OffScreenBtns[i].DOAnchorPos(_OffScreenBtnsStartPos[i], 1);
            }
        }

        /// <summary>
        /// A FIFO pool: Get hands out the oldest free curve, or null when none is left.
        /// </summary>
        public class CurvaPool
        {
            Queue<BezierCurve> curvaPool = new Queue<BezierCurve>(10);

            public CurvaPool(BezierCurve[] childCurvas)
            {
                foreach (var curve in childCurvas)
                {
                    curvaPool.Enqueue(curve);
                }
            }

            public BezierCurve Get(Vector3 pointStart, Vector3 pointEnd)
            {
                if (curvaPool.Count == 0) return null;
                var curve = curvaPool.Dequeue();
                var anchors = curve.GetAnchorPoints();
                anchors[0].position = pointStart;
                anchors[1].position = pointEnd;
                return curve;
            }

            /// <summary>
            /// Rewrites only the start anchor; the end stays where the previous user left it.
            /// </summary>
            public BezierCurve Get(Vector3 pointStart)
            {
                if (curvaPool.Count == 0) return null;
                var curve = curvaPool.Dequeue();
                var anchors = curve.GetAnchorPoints();
                anchors[0].position = pointStart;
                return curve;
            }

            /// <summary>
            /// Does not check for duplicates: returning the same curve twice queues it twice.
            /// </summary>
            public void Return(BezierCurve curve)
            {
                curvaPool.Enqueue(curve);
            }
        }

        public enum RewardType
        {
            Coins = 0,
            Gems = 1,
            Boosters = 2
        }
    }
}

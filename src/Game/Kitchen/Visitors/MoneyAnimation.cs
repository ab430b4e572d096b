/*
 * Shows a visitor's payment as a Spine "money_drop" animation and lets the player tap it away.
 * PlayAnimation sets the tip text, subscribes to the track's Start event and starts the animation;
 * that Start callback makes the money visible and enables the tap collider. HandleDown, reached
 * through the clickable registration in Awake or through a direct call, disables the collider,
 * plays the tip fly-and-fade and runs three shrinking punch-scale tweens. When that sequence is
 * killed, HideAndReset hides the money and re-initializes the skeleton for the next drop. Awake
 * has to run before Start, because HideAndReset reads the cached renderer in _money.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using Game.Kitchen.Input;
using UI.Animations;

namespace Game.Kitchen.Visitors
{
    public class MoneyAnimation : MonoBehaviour, IMoneyAnimation, ITouchDownIteractive
    {
        [SerializeField]
        private float _timeAnimation = 1f;
        
        [SerializeField]
        private Vector3 punchScale = new Vector3(0.02f, 0.095f);
        
        /// <summary>
        /// Caches the skeleton's transform and renderer so they are not looked up on every tap;
        /// SetRender changes the shared Renderer, so calling it on the _money field takes effect.
        /// </summary>
        struct MoneyAmin
        {
            public SkeletonAnimation Animation;
            public Transform ScaleTransform;
            public Renderer Render;
            
            public MoneyAmin(SkeletonAnimation anim)
            {
                Animation = anim;
                ScaleTransform = anim.transform;
                Render = anim.GetComponent<Renderer>();
            }

            public void SetRender(string sortingLayerName, int order)
            {
                Render.sortingLayerName = sortingLayerName;
                Render.sortingOrder = order;
            }
            
        }

        private MoneyAmin _money;

        [SerializeField]
        private SkeletonAnimation _moneySpine;

        [SerializeField]
        private Collider2D _tapCollider2D;
        
        [SerializeField] 
        private FlyAndFade _tipsAnimation;

        public void Awake()
        {
            _money = new MoneyAmin(_moneySpine);
            // Order -1 draws the money beneath other renderers at order 0 on the "UtensilsOnTable"
            // layer.
            _money.SetRender("UtensilsOnTable", -1);
            
            ActivityHandler.RegisterClickable(this, _tapCollider2D.gameObject);
        }

        private void Start()
        {
            _tipsAnimation.Init();
            HideAndReset();
        }

        public void PlayAnimation(int visitorMoney)
        {
            _tipsAnimation.SetText(visitorMoney.ToString());
           _moneySpine.AnimationState.Start += AnimationStateOnStart; 
           _moneySpine.AnimationState.SetAnimation(0, "money_drop", false);
           // Advancing by zero applies the new animation's first pose now instead of on the next
           // frame.
           _moneySpine.Update(0f);
        }

        private void HideAndReset()
        {
            _money.Render.enabled = false;
            _tapCollider2D.enabled = false;
            // Rebuilding the skeleton returns it to its setup pose, so the next drop starts from a
            // clean state.
            _moneySpine.Initialize(true);
        }

        private void AnimationStateOnStart(Spine.TrackEntry trackEntry)
        {
            _money.Render.enabled = true;
            _tapCollider2D.enabled = true;
        }

        public void HandleDown()
        {
            // The collider is enabled only while money is shown, so taps before the drop starts or
            // during the dismiss sequence are ignored.
            if (_tapCollider2D.enabled == false)
            {
                return;
            }
            
            _tapCollider2D.enabled = false;
            _tipsAnimation.Play(_timeAnimation);
            
            // The punches shrink each time: (0.02, 0.095), then (-0.01, -0.0475), then (0.005,
            // 0.02375), each lasting 0.2 s, for 0.6 s in total; elasticity 0 keeps each punch from
            // swinging back past the start.
            DOTween.Sequence()
                .Append(_money.ScaleTransform.DOPunchScale(punchScale, 0.2f, 10, 0f))
                .Append(_money.ScaleTransform.DOPunchScale(punchScale * -0.5f, 0.2f, 10, 0f))
                .Append(_money.ScaleTransform.DOPunchScale(punchScale * 0.25f, 0.2f, 10, 0f))
                .OnKill(HideAndReset);
            
            
        }


        private void Update()
        {
       
            if (UnityEngine.Input.GetKeyDown(KeyCode.Tab))
            {
                // Pressing Tab plays a random amount from 1 to 99, because the int Range upper
                // bound is exclusive.
                PlayAnimation(Random.Range(1, 100));
            }
        }
    }
}

/*
 * Card that shows a localized task name and slides horizontally with a tween. Init falls back to
 * the card's own RectTransform. MoveCardToAnchorPos keeps the tween so FinishImmediate can jump it
 * to its end, which requires a move to have started.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using DG.Tweening;

namespace UI.City.Tasks
{
	public class TaskIntroduceCard : MonoBehaviour
	{
		public RectTransform MyTransform { get => _myTransform; }


		public void InitTask(string nameLocalizeKey)
		{
			_taskName.text = LocalizationManager.GetTranslation("Quests/" + nameLocalizeKey);
		}


		[SerializeField] private TextMeshProUGUI _taskName;
		[SerializeField] private RectTransform _myTransform;


		private Tween _mover;

		public void Init()
		{
			_myTransform = _myTransform != null ? _myTransform : GetComponent<RectTransform>();
		}

		public void MoveCardToAnchorPos(float x, float duration, Ease ease, TweenCallback onComplete = null)
		{
			_mover = MyTransform.DOAnchorPosX(x, duration, false).SetEase(ease).OnComplete(onComplete);
		}

		public void FinishImmediate()
		{
			_mover.Kill(true);
		}
	}

}

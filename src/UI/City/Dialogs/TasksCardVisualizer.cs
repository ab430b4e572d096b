/*
 * Slides task cards in and out horizontally from a fixed pool. Off-screen cards wait in a queue
 * and visible cards sit in a stack, so OnInitUI must run first to create both and park every card
 * off-screen. NextReplic shows one card at a time, sliding the current card out while the next
 * slides in. ShowCards is a coroutine that lays out several skipped replicas at once, then hides
 * them all and returns them to the queue before invoking its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Dialogs;
using UI.City.Tasks;
using UnityEngine;

namespace UI.City.Dialogs
{
    [System.Serializable]
    public class TasksCardVisualizer : MonoBehaviour
    {
        [SerializeField, Range(0.5f, 5f)] private float _duration = 1f;
        [SerializeField] private TaskIntroduceCard[] _cards;

        private Queue<TaskIntroduceCard> _outScreenCards;
        private Stack<TaskIntroduceCard> _inScreenCards;
        private TaskCardAnchorPos _cardPoses;
        /// <summary>
        /// This stays true while a card is still sliding out, because the card leaves the stack
        /// only in its tween callback.
        /// </summary>
        public bool IsPlaying => _inScreenCards.Count > 0;


        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. It renames the
        /// object and collects every child card.
        /// </summary>
        private void Reset()
        {
            name = "TasksCardVisualizer";
            _cards = gameObject.GetComponentsInChildren<TaskIntroduceCard>();
        }


        public void OnInitUI()
        {
            _inScreenCards = new Stack<TaskIntroduceCard>(_cards.Length);
            _outScreenCards = new Queue<TaskIntroduceCard>(_cards.Length);
            InitSpacePositions();
        }

        private void InitSpacePositions()
        {
            // Anchor spacing is based on the width of the first card, so at least one card is
            // required.
            var cardWidth = _cards[0].GetComponent<RectTransform>().rect.width;
            _cardPoses = new TaskCardAnchorPos(cardWidth);
            
            for (var i = 0; i < _cards.Length; i++)
            {
                _cards[i].Init();
                // Each card is parked off-screen over 0.1 seconds with a linear ease before it is
                // queued.
                _cards[i].MoveCardToAnchorPos(_cardPoses.OutScreen, 0.1f, Ease.Linear);
                _outScreenCards.Enqueue(_cards[i]);
            }
        }

        public void NextReplic(IReplicaAction replic)
        {
            if (_inScreenCards.Count == 0)
            {
                ShowNextReplic(replic);
                return;
            }
            HideCurrentAndShowNext(replic);
        }

        private void ShowNextReplic(IReplicaAction replic)
        {
            // A null replica or an empty task name shows nothing. After a hide, the stack then
            // empties once the outgoing tween finishes.
            if (replic == null)
                return;
            if (string.IsNullOrEmpty(replic.TaskName))
                return;
            
            // Dequeue throws InvalidOperationException when every card is already on screen.
            var card = _outScreenCards.Dequeue();
            card.InitTask(replic.TaskName);
            card.MoveCardToAnchorPos(_cardPoses.FirstPos, _duration, Ease.OutBack);
            _inScreenCards.Push(card);
            
        }
        
        private void HideCurrentAndShowNext(IReplicaAction replic) 
        {
            var hidingCard = _inScreenCards.Peek();
            hidingCard.MoveCardToAnchorPos(_cardPoses.OutScreen, _duration, Ease.InBack, () => ReturnCardToQueue(hidingCard));
            // The new card is pushed on top while the old one is still animating, so the callback
            // removes the hiding card itself rather than the top card.
            ShowNextReplic(replic);
        }

        private void ReturnCardToQueue(TaskIntroduceCard card)
        {
            // This pops down to the given card and enqueues it, then pushes back the cards that
            // were above it so they keep their order. If the card is not found, the stack is
            // rebuilt unchanged.
            var above = new Stack<TaskIntroduceCard>();
            while (_inScreenCards.Count > 0)
            {
                var top = _inScreenCards.Pop();
                if (top == card)
                {
                    _outScreenCards.Enqueue(card);
                    break;
                }
                above.Push(top);
            }
            while (above.Count > 0)
                _inScreenCards.Push(above.Pop());
        }

        public IEnumerator ShowCards(Queue<IReplicaAction> skipReplics, Action callback)
        {
            // With no replicas, the callback runs immediately and no card moves.
            if (skipReplics.Count == 0)
            {
                callback();
                yield break;
            }

            while (skipReplics.Count > 0)
            {
                var card = _outScreenCards.Dequeue();
                _inScreenCards.Push(card);
                card.InitTask(skipReplics.Peek().TaskName);
                // Anchor index is the count of replicas left, so with two replicas the first goes
                // to SecondPos and the last to FirstPos.
                card.MoveCardToAnchorPos(_cardPoses[skipReplics.Count], _duration, Ease.OutBack);
                skipReplics.Dequeue();
                yield return null;
            }

            yield return new WaitForSeconds(_duration);
            // These cards are returned to the off-screen queue once their hide tweens finish.
            foreach (var card in _inScreenCards)
            {
                // A stack enumerates from the top, so the most recently shown card starts hiding
                // first, with one frame between each start.
                card.MoveCardToAnchorPos(_cardPoses.OutScreen, _duration, Ease.InBack);
                yield return null;
            }
            
            yield return new WaitForSeconds(_duration);
            // After one more duration, the hide tweens have had time to end, and every card goes
            // back to the queue.
            while (_inScreenCards.Count > 0)
                _outScreenCards.Enqueue(_inScreenCards.Pop());
            
            callback();
            
        }

        public void FinishCurrentCard()
        {
            if (_inScreenCards.Count > 0)
            {
                _inScreenCards.Peek().FinishImmediate();
            }
        }

        /// <summary>
        /// Horizontal anchor offsets derived from the card width. For example, a width of 400 gives
        /// OutScreen 200, FirstPos -200 and SecondPos -600.
        /// </summary>
        private struct TaskCardAnchorPos
        {
            private float[] _pos;

            public TaskCardAnchorPos(float width)
            {
                _pos = new float[3];
                _pos[0] = width * 0.5f;
                _pos[1] = _pos[0] - width;
                _pos[2] = _pos[1] - width;
            }

            public float OutScreen => _pos[0];
            public float FirstPos => _pos[1];
            public float SecondPos => _pos[2];

            public float this[int index]
            {
                // The indexer extrapolates in steps of one width. With width 400, index 0 gives
                // 200, 1 gives -200, 2 gives -600 and 3 gives -1000, so it goes past the three
                // stored values.
                get => _pos[0] + index * (_pos[1] - _pos[0]);
            }
        }
    }
}

/*
 * Lays out a row of evenly spaced positions centered on x = 0 at a fixed height. fullWidth is the
 * spacing between neighbours. An odd count puts the middle element on the center; an even count
 * puts the two middle elements half a spacing either side of it. BubbleOffsetSpawnPoint has no
 * members.
 */
using UnityEngine;

namespace Game.Kitchen.Visitors.Spawning
{
    public class BubbleOffsetSpawnPoint
    {
        
    }
    
    public class SpawnPointPositionUtility
    {
        public float fullWidth;
        public float yOffset;
        
        private bool isEvenNumber;
        private int centerIndex;

        /// <summary>
        /// The count is stored as half the count plus a parity flag. For example, 5 gives
        /// centerIndex 2 and odd, and reading it back gives 2 * 2 + 1 = 5.
        /// </summary>
        public int TotalElemnts
        {
            get
            {
                int elements = centerIndex * 2;
                
                if(!isEvenNumber)
                    elements += 1;

                return elements;
            }
            set
            {
                isEvenNumber = (value & 1) == 0;
                
                centerIndex = value / 2;
            }
        }

        public SpawnPointPositionUtility(int total, float yOffset, float fullWidth)
        {
            this.yOffset = yOffset;
            this.fullWidth = fullWidth;
            
            TotalElemnts = total;
        }

        private Vector2 centralPoint => new Vector2(0f,yOffset);
        
        /// <summary>
        /// With spacing w, four elements give indices 0 to 3 at -1.5w, -0.5w, 0.5w and 1.5w, and
        /// three elements give -w, 0 and w.
        /// </summary>
        public Vector2 GetPosition(int n)
        {
            Vector2 position = centralPoint;
            int positionsBetween = n - centerIndex;
            
            if (isEvenNumber)
            {
                if (n >= centerIndex)
                {
                    position.x = fullWidth/-2f;
                    positionsBetween++;
                }
                else
                {
                    position.x = fullWidth/2f;         
                } 
            }
            
            position.x += fullWidth * positionsBetween;

            return position;
        }
        
    }
}

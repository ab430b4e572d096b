/*
 * First-in, first-out queue of order algorithms. AddAlgorithm appends, PeekAlgorithm returns the
 * front without removing it, and PopAlgorithm removes and returns it. Both of the last two return
 * null when the queue is empty.
 */
using System.Collections.Generic;

namespace Game.Kitchen.Orders {
    public class OrderAlgorithmRepository : IOrderAlgorithmRepository {
        public OrderAlgorithmRepository() {
            listOfAlgorithms = new LinkedList<IOrderDistributorAlgorithm>();
        }

        public IOrderDistributorAlgorithm PeekAlgorithm() {
            if (listOfAlgorithms.Count > 0) {
                return listOfAlgorithms.First.Value;
            }
            return null;
        }

        public IOrderDistributorAlgorithm PopAlgorithm() {
            if (listOfAlgorithms.Count > 0) {
                var result = listOfAlgorithms.First.Value;
                listOfAlgorithms.RemoveFirst();
                return result;
            }
            return null;
        }

        public void AddAlgorithm(IOrderDistributorAlgorithm algorithm) {
            listOfAlgorithms.AddLast(algorithm);
        }
   
        
        private LinkedList<IOrderDistributorAlgorithm> listOfAlgorithms;
    }
}

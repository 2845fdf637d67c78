/*
 * Thrown by Card.Distance for non-distance cards, with a fixed message.
 */
using System;

namespace MilleBornes
{
    public class CardIsNotDistanceException : Exception
    {
        public override String ToString()
        {
            return "This is not Distance Card!";
        }
    }
}

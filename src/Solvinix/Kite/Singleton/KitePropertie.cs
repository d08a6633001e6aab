/*
 * Stores one kite's name, ID, price, sprite and three tail particle systems as a serializable
 * struct, so a list of them can be edited in the Inspector.
 */
using UnityEngine;

namespace Solvinix.Kite.Singleton
{
    [System.Serializable]
    public struct KitePropertie
    {
        public string kiteName;

        public int kiteID;

        [Header("Graphics")]
        public SpriteRenderer kiteSprite;
        public ParticleSystem leftTail, rightTail, mainTail;

        public int kiteCost;

        /// <summary>
        /// Takes the right tail before the left, which is the opposite of the field order, so
        /// callers must pass them in that order.
        /// </summary>
        public KitePropertie(string _kiteName, int _kiteID, SpriteRenderer _kiteSprite, ParticleSystem _rightTail, ParticleSystem _leftTail, ParticleSystem _mainTail, int _cost)
        {
            kiteName = _kiteName;
            kiteID = _kiteID;
            kiteSprite = _kiteSprite;
            rightTail = _rightTail;
            leftTail = _leftTail;
            mainTail = _mainTail;
            kiteCost = _cost;

        }
    }

}

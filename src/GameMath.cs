using System;

namespace TheAnswer
{
    /// <summary>
    /// Prices are a unit price times the item's main stat; the victory reward comes from the score.
    /// </summary>
    public static class GameMath
    {
        public const int UNIT_PRICE_ARMOR_HP = 10;
        public const int UNIT_PRICE_WEAPON_DAMAGE = 10;
        public const int UNIT_PRICE_HAT_HEADSHOT = 10;
        public const int UNIT_PRICE_SHIELD_DEFENSE = 5;

        /// <summary>
        /// One coin per 10 points, never less than one (Victory divides by it).
        /// </summary>
        public static int CalcGiftcoin(int _score)
        {
            return Math.Max(1, _score / 10);
        }
    }
}

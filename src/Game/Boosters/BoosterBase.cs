/*
 * Builds booster effect objects from a Booster type, and each object's Apply pushes its stored
 * parameter into the game. CreateBooster reads the DBoostersInfo record keyed by the type's name
 * and then picks the concrete class. BaseBooster keeps the table parameter for the subclasses.
 * Effects land in different places: on each visitor, in a static price factor shared by all
 * visitors, or on every cooking utensil found in the scene.
 */
using Core.Data;
using Game.Kitchen.Utensils;
using Game.Kitchen.Visitors;
using System;
using UnityEngine;

namespace Game.Boosters
{
    /// <summary>
    /// Класс подсчета эфектов бустеров
    /// </summary>
    public abstract class BaseBooster
    {
        public static IBooster CreateBooster(Booster type, Game.Kitchen.Visitors.IVisitor[] visitors)
        {
            // The record is fetched before the switch for every type, including those that never
            // use it.
            var data = DataManager.Data.ById<DBoostersInfo>(type.ToString());
            switch (type)
            {
                case Booster.NeatCooking:
                    return new NeatCookingBooster();

                case Booster.JazzBand:
                    return new JazzBandBooster(visitors, data.ParamBooster);

                case Booster.MasterChef:
                    return new MyChefBooster(data.ParamBooster);

                // These three types get no effect object here, so callers receive null and must
                // handle it.
                case Booster.MoreVisitors:
                case Booster.MoreTime:
                case Booster.SecondChance:
                    return null;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        protected float ParamBooster { get; private set; }

        public BaseBooster(float param)
        {
            ParamBooster = param;
        }
    }

    public class JazzBandBooster : BaseBooster, IBooster
    {
        private Game.Kitchen.Visitors.IVisitor[] visitors;

        public JazzBandBooster(Game.Kitchen.Visitors.IVisitor[] visitors, float param) : base(param)
        {
            this.visitors = visitors;
        }

        public void Apply()
        {
            // Expects every entry to be a Visitor, since the as-cast gives null for anything else.
            foreach(IVisitor v in visitors)
            {
                (v as Visitor).ApplyJazzBandBooster(ParamBooster);
            }
        }
    }

    public class MyChefBooster : BaseBooster, IBooster
    {
        public MyChefBooster(float param) : base(param)
        {

        }

        public void Apply()
        {
            // The factor is static, so it changes prices for every visitor, not only the ones
            // passed in.
            Visitor.PriceFactor = ParamBooster;
        }
    }

    public class NeatCookingBooster : BaseBooster, IBooster
    {
        public NeatCookingBooster() : base(0f)
        {
        }

        public void Apply()
        {
            // Only utensils active in the scene at this moment are found, so ones spawned later
            // are not affected.
            CookingUtensil[] utensils = GameObject.FindObjectsOfType<CookingUtensil>();

            foreach (CookingUtensil u in utensils)
            {
                u.ActivateNeatCookingBooster();
            }
        }
    }
}

/*
 * An applicable booster, and per-Booster status whose ChangeState value defaults to null.
 */
namespace Game.Boosters {
    public interface IBooster {
        void Apply ();
    }
    
    public interface IBoosterStatus<T> where T : struct {
        T Check (Booster key);
        void ChangeState(Booster key, T? value = default(T?));
    }
}

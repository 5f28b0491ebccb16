/*
 * Base for persisted user data: a public Save, and a protected Load for subclasses to call.
 */
namespace PrivaTix
{
    public abstract class TTUserDataBase
    {
        public abstract void Save();

        protected abstract void Load();
    }
}

namespace UI.City.AttemtsRestore
{
    /// <summary>
    /// One way of restoring an attempt in the restore popup.
    /// </summary>
    public interface IAttemtRestore
    {
        void Restore();
        void OnUpdateUI();
    }
}

namespace Core.Analytics.Metrica
{
    /// <summary>
    /// типы событий для входа в раздел
    /// </summary>
    public enum InputEvent
    {
        /// <summary>
        /// Open is 0, so an unset InputEvent reads as Open.
        /// </summary>
        Open,
        EnterClick,
        // кнопка ОК
        OKButton,
        Out
    }

    /// <summary>
    /// как смена экрана произошла
    /// </summary>
    public enum ScreenChangeReason
    {
        /// <summary>
        /// Members are lowercase, so ToString yields these exact lowercase words.
        /// </summary>
        click,
        button,
        auto
    }
    
    /// <summary>
    /// Marked Serializable so serializers write both public string fields. Either field may be null
    /// if unset.
    /// </summary>
    [System.Serializable]
    public struct SendingInfoToServer
    {
        public string Event;
        public string SubEvent;
    }
}

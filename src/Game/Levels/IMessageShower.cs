/*
 * Shows a message by localization ids, with a close callback.
 */
using System;

namespace Game.Levels
{
    public interface IMessageShower
    {
        void ShowMessage(string messageLocalizationId, string buttonLocalizationId, Action onMessageClosed);
    }
}

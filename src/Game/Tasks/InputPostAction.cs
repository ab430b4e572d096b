/*
 * Step that shows the name-input popup, stores the entered text as the pet or player name, and
 * then ends.
 */
using Core.Analytics.CraftOneSignal;
using Core.UI;
using Game.CityScene.Customization;
using Game.Dialogs;
using Game.Profiles;
using Game.Timing;
using I2.Loc;
using System;
using Core;
using UI.City;

namespace Game.Tasks {
  public class InputPostAction : PostAction {
    private InputName _nameType;

    public InputPostAction(InputName type) {
      _nameType = type;
    }

    public override void DoAction() {
      Action<string> callbackClick = GetHandlerByType(_nameType);
      // Combining the delegates makes the popup's callback call the setter first and EndAction
      // second, so the queue moves on only after the name is stored.
      callbackClick += (s => EndAction());

      // For Player, the player's current name is the suggested text; every other type shows the
      // translated "UI/PUPPY" text.
      string exampleText = _nameType == InputName.Player ? Profile.main.PlayerName : LocalizationManager.GetTranslation("UI/PUPPY");
      
      PopupController.main.AddToQueue<InputPopup>("input").UpdateUI(callbackClick, _nameType, exampleText);
    }
    private Action<string> GetHandlerByType(InputName type) {
      switch (type) {
        case InputName.Pet:
          return Profile.main.SetPetName;
        case InputName.Player:
          return Profile.main.SetPlayerName;
        default:
          // None or any other value throws; TaskPostActions only creates this step when the task's
          // InputName is not None.
          throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }
  }
}

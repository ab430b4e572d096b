/*
 * Step that plays the customization changes listed on a task. It blocks UI touches and moves popup
 * effects off screen until the last change reports completion.
 */
using Core.UI;
using Game.CityScene.Customization;
using GameKit.Data.Provider;
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Data;


namespace Game.Tasks {

  /// <summary>
  /// Показывен изменений кастомизации персонажей
  /// </summary>
  public class ShowCustomizePostAction : PostAction {

    private IList<string>   _customizeID;
    private CustomizationController _skinController;

    public ShowCustomizePostAction(IList<string> customizeID, CustomizationController sk) {
      _customizeID = customizeID;
      _skinController = sk;
    }

    public override void DoAction() {
      PopupController.main.blockUITouch = true;
      PopupController.main.effects.ToOffScreen();
      // Touch blocking and off-screen effects are undone only here, so they stay in place until
      // the last applied customization calls back.
      Action<string> onDone = s => {
        PopupController.main.blockUITouch = false;
        PopupController.main.effects.FromOffScreen();
        EndAction();
      };
      
      // The list must not be empty, because with no entries Last() throws; TaskPostActions only
      // builds this step for a non-empty list.
      if (_customizeID.Count == 1) {
        _skinController.ApplyCustomization(Data.ById<DCustomization>(_customizeID[0]), true, onDone);
      }
      else { //Обновляем кастомизацию
        // Every entry except the last is applied without a callback, and the flag is true only for
        // the first. For ids a, b, c: a gets true, b gets false, and c gets false plus onDone.
        for (int i = 0; i < _customizeID.Count - 1; i++) {
          _skinController.ApplyCustomization(Data.ById<DCustomization>(_customizeID[i]), i == 0);
        }
        _skinController.ApplyCustomization(Data.ById<DCustomization>(_customizeID.Last()), false, onDone);
      }


    }
  }
}

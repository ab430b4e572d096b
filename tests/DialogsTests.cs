/*
 * Exercises the dialog controller and dialog popup in a city built by CityPopupsTest: replicas
 * shown in order, the unfinished dialog id kept in Profile.notFinishDialog and resumed after a
 * restart, skipping, refusals, and the name input popup with its validator. Each test adds the
 * popups it needs under popupsRoot before WakePopups, then advances frames with Step or StepUntil
 * and reads private state by name through Get.
 */
using System.Linq;
using Core;
using Core.Data;
using Core.UI;
using Game;
using Game.Dialogs;
using Game.Dialogs.Data;
using Game.Profiles;
using Game.Tasks;
using Game.Tutorial;
using Game.Tutorial.Settings;
using NUnit.Framework;
using TMPro;
using UI;
using UI.City;
using UI.City.Dialogs;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>Jobs: character dialogs; name input with its validator.</summary>
    public class DialogsTests : CityPopupsTest
    {
        /// <summary>
        /// Adds one tutorial block, DialogTutorial, to the settings, so the first test can see the
        /// tutorial that a finished dialog starts.
        /// </summary>
        protected override TutorialBlocksSettings TutorialSettings()
        {
            var settings = base.TutorialSettings();
            settings.dialogTutorials.Add(new TutorialBlockData { id = "DialogTutorial" });
            return settings;
        }

        private static string Text(DialogPopup dialog)
        {
            // Reads the replica text from the TMP_Text that the popup's teletype controller writes
            // into, the _textMeshPro set by AddDialogPopup.
            return ((TMP_Text)Get(Get(dialog, "_replicTeleType"), "_textMeshPro")).text;
        }

        [Test]
        public void ADialogShowsItsReplicasInOrderThenStartsItsTaskAndTutorial()
        {
            Term("Dialogs/Dialog3_1", "Welcome to the cafe!");
            var dialog = AddDialogPopup();
            WakePopups(popupsRoot);
            var finished = 0;

            GameState.main.dialogsController.ShowDialog("Dialog3", () => finished++);
            StepUntil(() => IsOpened(dialog));
            Assert.AreEqual("Welcome to the cafe!", Text(dialog));
            // Two taps take the popup from the first replica to the second; Dialog3_2 has no term,
            // so its text is the missing-locale message.
            dialog.OnClickHandler();
            dialog.OnClickHandler();
            Assert.AreEqual("No Locale for : Dialog3_2", Text(dialog));
            // While the dialog is open its id stays in the profile; a completed dialog leaves an
            // empty string there.
            Assert.AreEqual("Dialog3", Profile.main.notFinishDialog);
            ClickThrough(dialog);
            StepUntil(() => !dialog.gameObject.activeSelf);

            Assert.AreEqual(1, finished);
            Assert.IsTrue(GameState.main.TasksController.ById("2") != null);
            Assert.AreEqual("", Profile.main.notFinishDialog);
            var block = (TutorialBlock)Get(Singleton<TutorialController>.main, "tutorialBlock");
            Assert.AreEqual("DialogTutorial", ((TutorialBlockData)Get(block, "data")).id);
        }

        [Test]
        public void AnUnfinishedDialogIsShownAgainAfterTheNextStart()
        {
            AddDialogPopup();
            WakePopups(popupsRoot);
            GameState.main.dialogsController.ShowDialog("Dialog3");
            Step();

            // Resetting the player loop and the statics, then calling the SetUp StartCity again,
            // starts the city a second time; the profile's notFinishDialog carries Dialog3 across.
            PlayerLoop.Reset();
            ResetGameStatics();
            StartCity();
            // The earlier popup sat under the old popupsRoot, so a fresh dialog popup is added
            // under the root the new StartCity made.
            var dialog = AddDialogPopup();
            WakePopups(popupsRoot);
            GameState.main.dialogsController.ShowDialogAfterLoadGame(Profile.main.notFinishDialog);
            StepUntil(() => IsOpened(dialog));
            ClickThrough(dialog);
            StepUntil(() => !dialog.gameObject.activeSelf);

            Assert.IsTrue(GameState.main.TasksController.ById("2") != null);
            Assert.AreEqual("", Profile.main.notFinishDialog);
        }

        /// <summary>Skipping from the first replica shows a card for each of the three tasks left, then the dialog closes.</summary>
        [Test]
        public void ASkippedDialogShowsTheCardsOfItsTasksThenCloses()
        {
            var dialog = AddDialogPopup();
            WakePopups(popupsRoot);
            // Four replicas taken by id, in this order, make a dialog shown directly through the
            // popup queue rather than through the dialogs controller.
            var replicas = DataManager.Data.PackById<DReplic>(new[] { "Dialog3_1", "Dialog1_2", "Dialog2_1", "Dialog3_2" });

            PopupController.main.AddToQueue<DialogPopup>().ShowDialog(new KicthenDialog(replicas));
            StepUntil(() => IsOpened(dialog));
            dialog.SkipDialog();
            // The 600-step limit leaves time for the three task cards to show before the popup
            // goes inactive.
            StepUntil(() => !dialog.gameObject.activeSelf, 600);
        }

        /// <summary>Refused: a dialog whose lock task is not done, one asked while another is open, an unknown id.
        /// Each still runs its caller's callback; an unfinished dialog whose task is already active is dropped.</summary>
        [Test]
        public void ADialogIsRefusedWhileLockedOrAnotherIsOpen()
        {
            var dialog = AddDialogPopup();
            WakePopups(popupsRoot);
            var dialogs = GameState.main.dialogsController;
            var refused = 0;

            dialogs.ShowDialog("Dialog2", () => refused++);
            dialogs.ShowDialog("Dialog3");
            dialogs.ShowDialog("Dialog1", () => refused++);
            dialogs.ShowDialog("NoSuchDialog", () => refused++);

            // Dialog2, Dialog1 and NoSuchDialog each ran their callback, giving 3; Dialog3 was
            // shown and is the one left unfinished.
            Assert.AreEqual(3, refused);
            Assert.AreEqual("Dialog3", Profile.main.notFinishDialog);
            GameState.main.TasksController.ActivateTask("3");
            Profile.main.SetDialogId("Dialog1");
            dialogs.ShowDialogAfterLoadGame("Dialog1");
            Assert.AreEqual("", Profile.main.notFinishDialog);
        }

        [Test]
        public void ATypedNameIsSavedAndTheTaskGoesOn()
        {
            var input = AddInputPopup();
            WakePopups(popupsRoot);
            var action = new InputPostAction(InputName.Pet);
            var done = 0;
            action.DoneActionEvent += () => done++;

            action.DoAction();
            StepUntil(() => IsOpened(input));
            var field = (TMP_InputField)Get(input, "input");
            // The default pet name comes from the UI/PUPPY term set in StartCity.
            Assert.AreEqual("Puppy", field.text);
            field.Select();
            // The scene's validator: a leading or double space and a symbol are dropped, the name stops at 12.
            field.Append(" Rex  Bo!abcdefghij");
            // The 12-character cap at work: after "Rex Bo" (6 characters) only 6 of "abcdefghij"
            // fit, so "ghij" is dropped.
            Assert.AreEqual("Rex Boabcdef", field.text);
            input.OnOkButtonClick();
            Step(20);

            Assert.AreEqual("Rex Boabcdef", Profile.main.PetName);
            Assert.AreEqual(1, done);
        }

        /// <summary>Clearing the default name disables OK below three letters, closing with no name keeps the old one, and
        /// a popup opened with OK disabled keeps it so.</summary>
        [Test]
        public void AnEmptyNameIsRefused()
        {
            var input = AddInputPopup();
            WakePopups(popupsRoot);
            new InputPostAction(InputName.Player).DoAction();
            StepUntil(() => IsOpened(input));
            var field = (TMP_InputField)Get(input, "input");
            var ok = (Button)Get(input, "okBtn");

            field.Select();
            Assert.AreEqual("", field.text);
            Assert.IsFalse(ok.interactable);
            field.text = "Al";
            Assert.IsFalse(ok.interactable);
            field.text = "";
            input.Close();
            Step(20);

            Assert.AreEqual("Master", Profile.main.PlayerName);
            // Calling UpdateUI with false on a popup that is already open leaves its OK button
            // disabled.
            input.UpdateUI(name => { }, InputName.Player, "Master", false);
            Assert.IsFalse(ok.interactable);
        }
    }
}

/*
 * Contract for the restore popup: one success method taking a tween callback, and two failure
 * methods.
 */
using DG.Tweening;
using UnityEngine;
using I2.Loc;
namespace UI.City.AttemtsRestore
{
	public interface IAttemtRestorePopUp
	{
		void SuccesFullRestoring (TweenCallback action);
		void FailRestoringVideo ();
		void FailRestoringGems ();
	}
}

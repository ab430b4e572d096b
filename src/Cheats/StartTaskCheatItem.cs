/*
 * MonoBehaviour holding Inspector-assigned legacy UI Text and Image references for a name, an id,
 * a status label and a status background.
 */
using UnityEngine;
using	UnityEngine.UI;

using Core;
using Game;
using Game.Tasks;
using Game.Tasks.Data;
using Game.Profiles;

namespace Cheats {
	public	class	StartTaskCheatItem : MonoBehaviour {
		
		[SerializeField] Text 	_textName;
		[SerializeField] Image 	_backStatus;
		[SerializeField] Text		_statusText;
		[SerializeField] Text 	_idText;

		

	}
}

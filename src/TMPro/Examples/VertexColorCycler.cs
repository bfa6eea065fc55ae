/*
 * Recolors a TextMeshPro text one character at a time. Awake caches the text component, and Start
 * launches an endless coroutine. Every 0.05 seconds the coroutine gives the next visible character
 * a random opaque color and pushes the changed vertex colors to the mesh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro.Examples {
	public class VertexColorCycler : MonoBehaviour {
		private TMP_Text m_TextComponent;

		void Awake() {
			m_TextComponent = GetComponent<TMP_Text>();
		}

		void Start() {
			StartCoroutine(AnimateVertexColors());
		}

		IEnumerator AnimateVertexColors() {
			// Force an update of the renderer to get valid information.
			m_TextComponent.ForceMeshUpdate();

			TMP_TextInfo textInfo = m_TextComponent.textInfo;

			Color32[] newVertexColors;

			int currentCharacter = 0;

			Color32 c = m_TextComponent.color;

			while (true) {
				int characterCount = textInfo.characterCount;

				// With no characters, the coroutine waits a quarter second and checks again; this
				// also keeps the modulo below from dividing by zero.
				if (characterCount == 0) {
					yield return new WaitForSeconds(0.25f);
					continue;
				}

				// A character's four vertices live in the mesh of its material, starting at
				// vertexIndex.
				int materialIndex = textInfo.characterInfo[currentCharacter].materialReferenceIndex;
				newVertexColors = textInfo.meshInfo[materialIndex].colors32;

				int vertexIndex = textInfo.characterInfo[currentCharacter].vertexIndex;

				if (textInfo.characterInfo[currentCharacter].isVisible) {
					c = new Color32((byte)UnityEngine.Random.Range(0, 255), (byte)UnityEngine.Random.Range(0, 255), (byte)UnityEngine.Random.Range(0, 255), 255);

					newVertexColors[vertexIndex + 0] = c;
					newVertexColors[vertexIndex + 1] = c;
					newVertexColors[vertexIndex + 2] = c;
					newVertexColors[vertexIndex + 3] = c;

					// New function which pushes (all) updated vertex data to the appropriate meshes when using either the Mesh Renderer or CanvasRenderer.
					m_TextComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
				}

				// Wraps after the last character; for example, with 5 characters index 4 goes to
				// 0. Invisible characters still use up a 0.05-second step.
				currentCharacter = (currentCharacter + 1) % characterCount;
				yield return new WaitForSeconds(0.05f);
			}
		}
	}
}

/*
 * Wraps a UI Button as one swatch cell: after initialization, clicks are passed to the owning
 * swatch with this cell, and the owner can recolor it.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

using UnityEngine.Events;

namespace ColorPickerUtil
{
	[RequireComponent( typeof( Button ) )]
	public class ColorSwatchButton : MonoBehaviour
	{
		private ColorSwatch _owner;
		private Button _btn;
		private int _idx;

        public int Index
        {
            get { return _idx; }
        }

		/// <summary>
		/// Must run before SetColor, because _btn is only fetched here.
		/// </summary>
		public void Initialize( ColorSwatch owner, int idx )
		{
			_btn = GetComponent<Button>();
			_btn.onClick.AddListener( OnPickColor );
			_owner = owner;
			_idx = idx;
		}

		private void OnPickColor()
		{
			_owner.OnPickColor( this );
		}

		public void SetColor( Color color )
		{
			_btn.image.color = color;
		}
    }
}

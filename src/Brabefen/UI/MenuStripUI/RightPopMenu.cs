/*
 * While the right mouse button is held, asks the shared MenuStripEventSystem to show the menu
 * named menuName at the cursor's screen position.
 */
using UnityEngine;



/*------------------------------------------------------------------------------
 * 文件:	右键菜单弹起器
 * 描述：	一个物体一个右键菜单，参数是菜单的根名字.挂在场景里任意脚本上
 ------------------------------------------------------------------------------*/
namespace Brabefen.UI.MenuStripUI
{
	public class RightPopMenu : MonoBehaviour
	{
		public string menuName;

		void Update()
        {
			//当按住鼠标右键时
			if (Input.GetMouseButton(1))
            {
				//获取鼠标在屏幕中的定位
				Vector3 mousePosition = Input.mousePosition;
                // Runs on every frame the button stays down, and is skipped when no instance
                // exists.
                if (MenuStripEventSystem.instance != null)
                    MenuStripEventSystem.instance.ShowMenu(menuName, mousePosition);
            }
        }

		private void Start()
		{

		}
	}
}

using System.Collections.Generic;

namespace QuaroRio.Application.Screens
{
    /// <summary>The shop: a tab for balls, one for skins, one for songs; a tap turns to the next tab.</summary>
    public class Store : Popups.Window
    {
        public int tabIndex;

        public List<Item>[] tabs;

        protected override Controller.State Own => Controller.State.STORE;

        public void OnContent()
        {
            var store = controller.controllers.store;
            tabs = new List<Item>[] { store.GetItems(Item.Type.BALL), store.GetItems(Item.Type.SKIN), store.GetItems(Item.Type.SONG) };
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            tabIndex = (tabIndex + 1) % 3;
        }
    }
}

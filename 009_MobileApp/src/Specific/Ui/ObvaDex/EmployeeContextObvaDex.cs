/*
 * Lets the user pick an employee context from a picker list and keeps the chosen employee id in
 * static state that every instance shares. Calls must run in order: the constructor, then
 * ContextPickerView to create the picker, then DefineSource, which fills that picker, and finally
 * CleanUp. OK stores the selected item's id, or the default when nothing is selected, and then
 * runs okAction. Cancel only runs cancelAction.
 */
using System;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Ui.Container;
using System.Linq;
using MobileApp.Ui.Controls;
using System.Collections.Generic;
using MobileApp.Common.ApiContainer;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui.ObvaDex
{
    public class EmployeeContextObvaDex
    {
        public const int PickerRowHeight = 50;

        /// <summary>
        /// Means no specific employee is chosen; OkClicked and DefineSource fall back to it.
        /// </summary>
        public const int EmployeeContextDefault = -1;

        /// <summary>
        /// Static, so the chosen employee outlives this picker and is read again by the next
        /// instance's DefineSource.
        /// </summary>
        public static int EmployeeContextCurrentEmployee { get; set; } = EmployeeContextDefault;

        public static bool IsMe { get; set; } = true;

        private DesignStylePage designStylePage;
        private PickerList otherEmployeesPickerList;

        private System.Action okAction;
        private System.Action cancelAction;

        List<PickerItem> otherEmployeesList = new List<PickerItem>();

        public EmployeeContextObvaDex(DesignStylePage designStylePage, System.Action okAction, System.Action cancelAction)
        {
            this.designStylePage = designStylePage;

            this.okAction = okAction;
            this.cancelAction = cancelAction;
        }

        public View ContextPickerView()
        {
            otherEmployeesPickerList = new PickerList(designStylePage, true, true, false, PickerRowHeight);
            // Unsubscribing before subscribing keeps each handler attached once.
            otherEmployeesPickerList.OkClicked -= OkClicked;
            otherEmployeesPickerList.OkClicked += OkClicked;
            otherEmployeesPickerList.CancelClicked -= CancelClicked;
            otherEmployeesPickerList.CancelClicked += CancelClicked;

            return otherEmployeesPickerList.BuildView();
        }

        void OkClicked(object sender, EventArgs e)
        {
            PickerItem selctedItem = otherEmployeesPickerList.SelectedItem();
            // A null selection stores the default rather than failing.
            EmployeeContextCurrentEmployee = selctedItem == null ? EmployeeContextDefault : selctedItem.ItemId;

            if (okAction != null)
                okAction();
        }

        void CancelClicked(object sender, EventArgs e)
        {
            if (cancelAction != null)
                cancelAction();
        }

        public void DefineSource(IList<PickerItem> pickerItems)
        {
            otherEmployeesList.Clear();
            otherEmployeesList.AddRange(pickerItems);

            otherEmployeesPickerList.DefineSource(null);
            otherEmployeesPickerList.DefineSource(otherEmployeesList);

            // Example: if the stored id is 7 and no item has id 7, the first item is shown as
            // selected but the stored id resets to -1 until OK is pressed. With an empty list,
            // null is passed to SelectItem.
            PickerItem selectedItem = otherEmployeesList.Where(i => { return i.ItemId == EmployeeContextCurrentEmployee; }).FirstOrDefault();
            if (selectedItem == null)
            {
                selectedItem = otherEmployeesList.FirstOrDefault();
                EmployeeContextCurrentEmployee = EmployeeContextDefault;
            }

            otherEmployeesPickerList.SelectItem(selectedItem);
        }

        public void DefineSource(List<WelvaVan.DataObjects.Business.Containers.EmployeeContainer> employeesForContext)
        {
            Color groupHeaderBackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.BackgroundColor);
            Color groupHeaderTextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor);
            // The selected colors swap the list's background and title text colors.
            Color selectedBackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor);
            Color selectedTextColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.BackgroundColor);

            // Pre-increment numbers items from 1: the first employee gets 1, the second 2.
            int position = 0;
            var pickerItems = employeesForContext.Select((EmployeeContainer ec) =>
            {
                return new PickerItem(ec.Id, ec.Label, null, ++position, groupHeaderBackgroundColor, groupHeaderTextColor, selectedBackgroundColor, selectedTextColor);
            }).ToList();

            DefineSource(pickerItems);
        }

        /// <summary>
        /// Detaches the handlers from the picker built by ContextPickerView, so it must run after
        /// that call.
        /// </summary>
        public void CleanUp(View view)
        {
            otherEmployeesPickerList.OkClicked -= OkClicked;
            otherEmployeesPickerList.CancelClicked -= CancelClicked;
        }
    }
}

/*
 * Holds the state shared by the dockpanes: busy and enabled flags, opacity, the page cursor and
 * size, and the creation-date filters. Changing either date or moving the cursor updates
 * MainListCursor, disables the pane and raises the credentials-success event. The assets dockpane
 * handles that event by loading the page again and re-enabling the pane.
 */
using System;
using UP42AddIn.ViewModel.Commands;
using BRANEVO.Model.UP42Auth;
using BRANEVO.Endpoints;
using System.Windows;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using System.Threading.Tasks;

namespace UP42AddIn.ViewModel
{
    public class BaseDockpaneVM : BaseVM
    {
        private bool dockpaneVisibilityPrev;
        public bool DockpaneVisibilityPrev
        {
            get { return dockpaneVisibilityPrev; }
            set { dockpaneVisibilityPrev = value; OnPropertyChanged("DockpaneVisibilityPrev"); }
        }
        private bool downloadingIcon;
        public bool DownloadingIcon
        {
            get { return downloadingIcon; }
            set { downloadingIcon = value; OnPropertyChanged("DownloadingIcon"); }
        }
        private bool dockpaneVisibilityCurrent;
        private bool dockpaneEnabled = true;
        public bool DockpaneEnabled
        {
            get { return dockpaneEnabled; }
            set { dockpaneEnabled = value; OnPropertyChanged("DockpaneEnabled"); }
        }
        private double dockpaneOpacity = 1;
        public double DockpaneOpacity
        {
            get { return dockpaneOpacity; }
            set { dockpaneOpacity = value; OnPropertyChanged("DockpaneOpacity"); }
        }
        public bool DockpaneVisibilityCurrent
        {
            get { return dockpaneVisibilityCurrent; }
            set { dockpaneVisibilityCurrent = value; OnPropertyChanged("DockpaneVisibilityCurrent"); }
        }
        private bool isProcessingRunning;
        public bool IsProcessingRunning
        {
            get { return isProcessingRunning; }
            set { isProcessingRunning = value; OnPropertyChanged("IsProcessingRunning"); }
        }
        private DateTime? startDate;
        private DateTime? endDate;

        /// <summary>
        /// Setting a date sends the list back to the first page and starts a reload without waiting
        /// for it; the reload reads the new value.
        /// </summary>
        public DateTime? StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                MainListCursor = 0;
                DockpaneEnabled = false;
                OnPropertyChanged("StartDate");
                Action fetchData = async () => {
                    await ApplicationFlowManager.TriggerCredetialsSuccessEvent(false);
                };
                fetchData();
            }
        }
        public DateTime? EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                MainListCursor = 0;
                DockpaneEnabled = false;
                OnPropertyChanged("EndDate");
                Action fetchData = async () => {
                    await ApplicationFlowManager.TriggerCredetialsSuccessEvent(false);
                };
                fetchData();
            }
        }

        /// <summary>
        /// Zero-based page index sent as the page filter; setMainCursor changes it only within
        /// bounds.
        /// </summary>
        private int mainListCursor = 0;
        public int MainListCursor
        {
            get { return mainListCursor; }
            set
            {
                mainListCursor = value;
                OnPropertyChanged("MainListCursor");
            }
        }

        private string currentListIndicator = "";
        public string CurrentListIndicator
        {
            get { return currentListIndicator; }
            set
            {
                currentListIndicator = value;
                OnPropertyChanged("CurrentListIndicator");

            }
        }

        /// <summary>
        /// Page size: the number of assets requested per page.
        /// </summary>
        private int step = 10;
        public int Step
        {
            get { return step; }
            set { step = value; OnPropertyChanged("Step"); }
        }

        /// <summary>
        /// Returns false when createdAt's calendar day lies outside the set dates. Only the date
        /// part of createdAt is compared, so with EndDate at midnight of a day, an item created at
        /// 15:00 that same day still passes.
        /// </summary>
        public bool setFilterConditions(DateTime createdAt)
        {
            if (StartDate.HasValue)
            {
                if (createdAt.Date < StartDate)
                    return false;
            }
            if (EndDate.HasValue)
            {
                if (createdAt.Date > EndDate)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Moves the cursor one page for "Next" or "Back" and reloads only when the new index lies
        /// between 0 and listLength minus one. Any other direction keeps the index and reloads the
        /// same page. Example: cursor 2 with listLength 3 and "Next" gives 3, which is rejected, so
        /// nothing reloads.
        /// </summary>
        public async Task setMainCursor(int listLength, string direction)
        {
            var newCursor = MainListCursor;
            if (direction == "Next")
            {
                newCursor += 1;
            }
            if (direction == "Back")
            {
                newCursor -= 1;
            }
            if (!(newCursor < 0 || newCursor >= listLength))
            {
                MainListCursor = newCursor;
                DockpaneEnabled = false;
                await ApplicationFlowManager.TriggerCredetialsSuccessEvent(false);
            }

        }

    }
}

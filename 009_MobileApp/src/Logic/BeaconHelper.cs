/*
 * Static helpers for beacon data. They build the region descriptions a platform hook monitors,
 * round-trip BeaconContent through JSON with Newtonsoft.Json, push a tagged page the first time a
 * minor is seen, and filter a ranging batch against the beacons already stored in settings.
 * GetRegionContent searches the output of GetActiveBeaconRegions, so both see the same entry and
 * exit pairs. UpdateActiveBeaconsState reads the proximity limit and timeout from
 * LogicState.CurrentDataContent and may remove expired beacons from the stored
 * Helpers.Settings.ActiveBeacons list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using Newtonsoft.Json;

namespace MobileApp.Logic
{
    public static class BeaconHelper
    {
        /// <summary>
        /// Tags already pushed; the list is static, so each minor's page is pushed at most once for
        /// the life of the process.
        /// </summary>
        private static List<string> beaconTags = new List<string>();

        /// <summary>
        /// Rebuilds the region list and picks the entry that matches both identifier and state;
        /// returns null when none matches, such as for an unknown identifier.
        /// </summary>
        public static BeaconRegionContent GetRegionContent(string regionIdentifier, BeaconRegionState regionState, string major, IList<string> minors)
        {
            return GetActiveBeaconRegions(major, minors).Where(h => h.RegionState == regionState && h.Identifier == regionIdentifier).FirstOrDefault();
        }

        public static string Serialize(BeaconContent beacon)
        {
            return JsonConvert.SerializeObject(beacon);
        }

        public static BeaconContent Deserialize(string serializedBeacon)
        {
            return JsonConvert.DeserializeObject<BeaconContent>(serializedBeacon);
        }

        public static void PushTaggedPage(BeaconContent beacon)
        {
            if (beacon == null)
            {
                return;
            }

            // The tag is derived from the minor; for example, minor 12 maps to beacon.12, and a
            // null minor gives beacon followed by a bare dot.
            string mappedTag = $"beacon.{beacon.Minor}";
            if (beaconTags.Contains(mappedTag))
            {
                return;
            }

            beaconTags.Add(mappedTag);

            NavigationHelper.TrackedPage trackedPage = new NavigationHelper.TrackedPage
            {
                Tag = mappedTag,
                AnalyticsCategory = AnalyticsEvent.Category.Beacon,
                AnalyticsEventName = AnalyticsEvent.EventName.Beacon.PagePushed,
                PageAnimation = PageAnimationType.Default
            };

            NavigationHelper.FindAndPushMatchingPage(trackedPage);
        }

        /// <summary>
        /// Builds two entries per minor: an Inside one with ContentId 1 and entry texts, and an
        /// Outside one with ContentId 2 and exit texts, so three minors give six entries. With no
        /// minors, a single pair with a null minor covers the one beacon.
        /// </summary>
        public static BeaconRegionContent[] GetActiveBeaconRegions(string major, IList<string> minors)
        {
            List<BeaconRegionContent> beaconsContent = new List<BeaconRegionContent>();

            if (minors.Count() > 0) // one or more detection point beacons
            {
                foreach (string minor in minors)
                {
                    beaconsContent.Add(new BeaconRegionContent()
                    {
                        ContentId = "1",
                        Identifier = "ObvaDex" + minor, // NOTE: is used to check which beacon is exiting, so we must have a different identifier for each minor
                        ProximityUniqueIdentifier = "e6f43d5c-bc74-4879-8af1-5140312385fa", // hardcoded UUID
                        Major = major,
                        Minor = minor,
                        AlertDialogMessage = LogicState.CurrentDataContent.BeaconRegionEntryMessage,
                        NotificationTitle = "ObvaDex",
                        NotificationMessage = LogicState.CurrentDataContent.BeaconRegionEntryNotification,
                        RegionState = BeaconRegionState.Inside
                    });

                    beaconsContent.Add(new BeaconRegionContent()
                    {
                        ContentId = "2",
                        Identifier = "ObvaDex" + minor, // NOTE: is used to check which beacon is exiting, so we must have a different identifier for each minor
                        ProximityUniqueIdentifier = "e6f43d5c-bc74-4879-8af1-5140312385fa", // hardcoded UUID
                        Major = major,
                        Minor = minor,
                        AlertDialogMessage = LogicState.CurrentDataContent.BeaconRegionLeftMessage,
                        NotificationTitle = "ObvaDex",
                        NotificationMessage = LogicState.CurrentDataContent.BeaconRegionLeftNotification,
                        RegionState = BeaconRegionState.Outside
                    });
                }
            }
            else // only 1 unique beacon
            {
                beaconsContent.Add(new BeaconRegionContent()
                {
                    ContentId = "1",
                    Identifier = "ObvaDex",
                    ProximityUniqueIdentifier = "e6f43d5c-bc74-4879-8af1-5140312385fa", // hardcoded UUID
                    Major = major,
                    Minor = null,
                    AlertDialogMessage = LogicState.CurrentDataContent.BeaconRegionEntryMessage,
                    NotificationTitle = "ObvaDex",
                    NotificationMessage = LogicState.CurrentDataContent.BeaconRegionEntryNotification,
                    RegionState = BeaconRegionState.Inside
                });

                beaconsContent.Add(new BeaconRegionContent()
                {
                    ContentId = "2",
                    Identifier = "ObvaDex",
                    ProximityUniqueIdentifier = "e6f43d5c-bc74-4879-8af1-5140312385fa", // hardcoded UUID
                    Major = major,
                    Minor = null,
                    AlertDialogMessage = LogicState.CurrentDataContent.BeaconRegionLeftMessage,
                    NotificationTitle = "ObvaDex",
                    NotificationMessage = LogicState.CurrentDataContent.BeaconRegionLeftNotification,
                    RegionState = BeaconRegionState.Outside
                });
            }

            return beaconsContent.ToArray();
        }

        /// <summary>
        /// Returns the beacons in a ranging batch that count as new. Beacons are taken nearest
        /// first, out-of-range readings are skipped, and the scan stops at the first beacon beyond
        /// the configured proximity. A beacon already stored counts as new only once it has
        /// expired. An empty batch returns an empty collection before any indexing.
        /// </summary>
        public static System.Collections.ObjectModel.Collection<BeaconContent> UpdateActiveBeaconsState(System.Collections.ObjectModel.Collection<BeaconContent> updatedBeacons)
        {
            System.Collections.ObjectModel.Collection<BeaconContent> result = new System.Collections.ObjectModel.Collection<BeaconContent>();

            if (updatedBeacons.Count == 0)
            {
                return result;
            }

            // force a record if one is first detected and the next two are state changed with timestamp update, processing only the first one that is the nearest one
            IOrderedEnumerable<BeaconContent> updatedOrdered = updatedBeacons.OrderBy(b => b.Accuracy);
            bool foundFirst = true;
            int i = 0;
            do
            {
                var currentBeacon = updatedOrdered.ElementAt(i);

                // A reading with accuracy -1 or Unknown proximity is skipped without ending the
                // scan.
                if (currentBeacon.Accuracy == -1 || currentBeacon.Proximity == BeaconProximity.Unknown) // NOTE: do not count when out of scope
                {
                    i++;
                }
                else if (LogicState.CurrentDataContent.BeaconProximity != BeaconProximity.Unknown && currentBeacon.Proximity > LogicState.CurrentDataContent.BeaconProximity)
                {
                    // A proximity value greater than the configured one ends the loop; beacons
                    // already added stay in the result.
                    foundFirst = false;

                    i++;
                }
                else
                {

                    var currentCollection = Helpers.Settings.ActiveBeacons;

                    // if exists update else create, so we don't have duplicates
                    BeaconContent existenceCheck = currentCollection.Where(b => b.Equals(currentBeacon)).FirstOrDefault();
                    if (existenceCheck != null)
                    {
                        bool expired = false;

                        if (LogicState.CurrentDataContent.NewBeaconTimeout >= 0)
                        {
                            // Expiry check: with NewBeaconTimeout 5, a stored update at minute 0
                            // and a new one at minute 7 give 5 < 7, so the stored copy is removed
                            // and the beacon is added again as new. A negative timeout disables
                            // expiry.
                            if (existenceCheck.LastStateUpdate.Add(new TimeSpan(0, LogicState.CurrentDataContent.NewBeaconTimeout, 0)) < currentBeacon.LastStateUpdate)
                            {
                                currentCollection.Remove(existenceCheck);

                                Helpers.Settings.ActiveBeacons = currentCollection; // provide set in common source code
                                // NOTE: an expired beacon is handled as a new detection
                                expired = true;
                            }
                        }

                        if (!expired)
                        {
                            // When the very first beacon of the sorted batch is stored and not
                            // expired, and a timeout is configured, the scan stops there and
                            // farther beacons are not reported for this batch.
                            if (i == 0 && LogicState.CurrentDataContent.NewBeaconTimeout >= 0)
                            {
                                if (existenceCheck.LastStateUpdate.Add(new TimeSpan(0, LogicState.CurrentDataContent.NewBeaconTimeout, 0)) >= currentBeacon.LastStateUpdate)
                                {
                                    foundFirst = false;
                                }
                            }

                            i++;
                            continue;
                        }
                    }

                    // Each new or expired beacon is added, and the scan continues with the next
                    // one.
                    if (foundFirst)
                    {
                        result.Add(currentBeacon);
                    }
                    i++;
                }
            } while (foundFirst && i < updatedBeacons.Count);

            return result;
        }
    }

}

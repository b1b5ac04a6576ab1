/*
 * Places geographic targets on screen over either a live camera preview or a street-view web page.
 * It turns each target's latitude, longitude and altitude into a horizontal angle, a vertical
 * angle and a distance, rotates that into the device's view and projects it to pixel positions for
 * a list of overlay views. In LIVE mode, device sensors supply position and orientation, and a
 * repeating timer drives Render. In other modes, the viewer position comes from the query string
 * of a street-view URL, the page is polled until its HTML size settles, and Render reschedules
 * itself while reading view angles and field of view back from the page. Orientation readings are
 * smoothed by averaging the newest slice of fixed-length histories, sized by a factor that
 * calibration measures and saves. StartRender needs the controls from InitUI, and Render expects
 * at least one view per target from BuildAllTargets; Stop ends the timers and sensor updates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Ui;
using MobileApp.Ui.Controls;
using MobileApp.Ui.DefaultView;

namespace MobileApp.Common
{
    public class ARHandler
    {
        /// <summary>
        /// Used both as the live timer period in milliseconds and as a frame count during
        /// calibration, where the first 33 frames are a settling phase; InitVariables also divides
        /// calibrationTime by it.
        /// </summary>
        private const double MotionFPS = 33;
        /// <summary>
        /// Delay in milliseconds between the one-shot Render timers that chain each other outside
        /// LIVE mode.
        /// </summary>
        private const double WaitTimeWebFPS = 33;
        /// <summary>
        /// Vertical field of view in degrees, converted with degToRad in SetProjectionMatrix; Zoom
        /// divides it by 4, giving 8.625°.
        /// </summary>
        private const double OriginalFov = 34.500;
        /// <summary>
        /// Serves as the far clip plane and also as the fallback display range when neither this
        /// element nor its parent sets one.
        /// </summary>
        private const double Far = 10000;
        private const double Near = 1;

        /// <summary>
        /// Each history is pre-filled to this length, so every smoothing step can drop index 0 and
        /// append one value without checking the size.
        /// </summary>
        private const int RotationHistorySize = 30;
        private const int HeadingHistorySize = 30;
        private const int ElevationHistorySize = 30;

        /// <summary>
        /// When set, GetPixel maps the projected axes onto the screen swapped; InitVariables clears
        /// it, so the constructor assigns it afterwards.
        /// </summary>
        private bool landscapeRightMode;

        private ARMode arMode;

        private DataContentPageElement contentPageElement;
        private List<ARViewElement> arViewElementList;
        private CameraPreview camera;
        private WebViewer webView;
        private LabelViewDefault instructionLabel;
        private ButtonViewDefault calibrateButton;
        private Image compassImage;
        /// <summary>
        /// Current camera scale, toggled by Zoom between 1.0 and 4.0.
        /// </summary>
        private double zoom = 1.0;
        private double maxDistance;
        private int maxTarget;
        private double myLatitude;
        private double myLongitude;
        private double myAltitude;
        /// <summary>
        /// Holds 1000 until InitVariables divides it by MotionFPS; after that it is the calibration
        /// length in frames, about 30.3.
        /// </summary>
        private double calibrationTime = 1000;
        /// <summary>
        /// Largest growth of the averaged page HTML length between two checks that still counts as
        /// settled.
        /// </summary>
        private double htmlSizeAmount = 5000;

        private string startUrl;
        private bool pageReady = false;
        private bool stopWebTimer = false;
        private bool noAltitudeDetected;

        /// <summary>
        /// Holds radians inside Render's Android branch, where CreateHeadingWithHistory sets it for
        /// matrixA. It is then overwritten with degrees for the compass, so any use of the radian
        /// value must come before that.
        /// </summary>
        private double heading;
        /// <summary>
        /// Radians added to the raw sensor heading before it becomes the compass heading.
        /// </summary>
        private double headingAdd;
        private double compassHeading;
        private double elevation;
        private double fov;
        private bool calibrating;
        private bool calibrationComplete;

        private int oldHtmlSizeAverage;

        private List<int> htmlSizeHistoryList;

        /// <summary>
        /// Fraction of each history window that is averaged. 0 uses only the newest reading, 0.5
        /// uses the newest 15 of 30, and 1 or more is capped at 29.
        /// </summary>
        private double rotationHistoryFactor;

        /// <summary>
        /// Reusable work arrays overwritten every frame. The 9-element arrays are 3×3 sensor
        /// matrices; the 16-element ones are 4×4 matrices with entry (row r, column c) at index 4·c
        /// + r, as MultiplyVector reads them.
        /// </summary>
        private double[] rotationSum = new double[9];
        private double[] previousRotation = new double[9];
        private double[] rotation = new double[9];

        private double[] viewMatrix = new double[16];
        private double[] matrixA = new double[16];
        private double[] matrixB = new double[16];
        private double[] matrixC = new double[16];
        private double[] matrixD = new double[16];
        private double[] viewRotationMatrix = new double[16];
        private double[] projectionMatrix = new double[16];
        private double[] vector = new double[4];
        private double[] viewVector = new double[4];
        private double[] projectionVector = new double[4];
        private double[] pixelCoordinate = new double[3];
        private double[] eulerAngles = new double[3];

        private double previousRotationDifference;

        private List<double[]> rotationHistoryList;
        private List<double> headingHistoryList;
        private List<double> elevationHistoryList;

        /// <summary>
        /// Sum of frame-to-frame rotation change recorded during the measuring phase of
        /// calibration.
        /// </summary>
        private double calibrationMovementSum;
        private double calibrationTimer;

        public double DeviceHeight { get; set; }
        public double DeviceWidth { get; set; }

        public IARHook ARHook { get; set; }

        public List<ARTarget> ARTargetList { get; set; }
        public string PhoneName { get; set; }

        /// <summary>
        /// While false, Render hides every target view and shows the loading text instead of
        /// projecting.
        /// </summary>
        public bool RenderEnabled { get; set; }
        public bool ShowTargets { get; set; }
        public bool ShouldCalibrate { get; set; }

        /// <summary>
        /// InitVariables runs first because it reads the screen size from ARHook and resets
        /// landscapeRightMode and headingAdd. Those two are assigned from the orientation only
        /// afterwards, and sensor streams start only in LIVE mode.
        /// </summary>
        public ARHandler(ARMode arMode, bool portraitOrientation, DataContentPageElement contentPageElement)
        {
            this.arMode = arMode;
            
            this.contentPageElement = contentPageElement;

            ARHook = DependencyService.Get<IARHook>();
            IDeviceHook d = DependencyService.Get<IDeviceHook>();
            PhoneName = d.DeviceName();

            InitVariables();

            if (arMode == ARMode.LIVE)
            {
                ARHook.StartMotionUpdate();
                ARHook.StartHeadingAndLocationUpdate();
                
                landscapeRightMode = !portraitOrientation;

                // On iOS in landscape, the compass heading is turned by a quarter turn in Render.
                if (landscapeRightMode && Device.RuntimePlatform == Device.iOS)
                {
                    headingAdd = Math.PI / 2;
                }
            }
        }

        /// <summary>
        /// Both the repeating live timer and the chained one-shot Render timers check stopWebTimer
        /// after a frame. A frame already queued still runs once and, with RenderEnabled false,
        /// only shows the loading state.
        /// </summary>
        public void Stop()
        {
            RenderEnabled = false;

            stopWebTimer = true;

            if (arMode == ARMode.LIVE)
            {
                ARHook.StopMotionUpdate();
                ARHook.StopHeadingAndLocationUpdate();
            }
        }

        /// <summary>
        /// Resets all per-session state and sizes the histories. The display limits come from the
        /// element, then its parent, then fixed defaults.
        /// </summary>
        private void InitVariables()
        {
            ARTargetList = new List<ARTarget>();

            maxTarget = contentPageElement.AugmentedRealityMaxDisplayedElements;
            maxDistance = contentPageElement.AugmentedRealityDisplayRange;

            // Zero for both means unset. The parent page element's values are used instead, or 10
            // targets within Far when no parent is found.
            if (maxTarget == 0 && maxDistance == 0)
            {
                DataContentBasePageOrElement parent = DataContentSearchHelper.GetParentDataContentPageElementFromId(LogicState.CurrentDataContent, contentPageElement.Id);

                if (parent != null && parent.Element != null)
                {
                    maxTarget = parent.Element.AugmentedRealityMaxDisplayedElements;
                    maxDistance = parent.Element.AugmentedRealityDisplayRange;
                }
                else
                {
                    maxTarget = 10;
                    maxDistance = Far;
                }
            }

            // Restores the factor saved by the last calibration. Only negative values are clipped
            // here; values above 1 are limited later by the history-length clamp.
            rotationHistoryFactor = Math.Max(0, Settings.DeviceMotionRotationValue);

            landscapeRightMode = false;

            stopWebTimer = false;

            pageReady = false;
            ShouldCalibrate = false;
            calibrating = false;
            calibrationComplete = false;

            DeviceHeight = ARHook.DeviceHeight();
            DeviceWidth = ARHook.DeviceWidth();

            // Converts the 1000 held in calibrationTime into a frame count of about 30.3.
            calibrationTime /= MotionFPS;

            // Zero-filled so the first averages already have a full window; early results are
            // pulled toward 0 until real readings replace the zeros.
            rotationHistoryList = new List<double[]>();
            for (int i = 0; i < RotationHistorySize; i++)
            {
                rotationHistoryList.Add(new double[9]);
            }

            headingHistoryList = new List<double>();
            for (int i = 0; i < HeadingHistorySize; i++)
            {
                headingHistoryList.Add(0);
            }

            elevationHistoryList = new List<double>();
            for (int i = 0; i < ElevationHistorySize; i++)
            {
                elevationHistoryList.Add(0);
            }

            // Two-sample window of page HTML lengths that CheckIfStartPageReady averages.
            htmlSizeHistoryList = new List<int>();
            for (int i = 0; i < 2; i++)
            {
                htmlSizeHistoryList.Add(0);
            }

            // Outside LIVE mode, rendering waits until CheckIfStartPageReady finds the page
            // settled, and ShowTargets is set by the first CreateRotationFromUrl.
            if (arMode != ARMode.LIVE)
            {
                GetStartUrl();

                ShowTargets = false;

                RenderEnabled = false;
            } else
            {
                ShowTargets = true;

                RenderEnabled = true;
            }

            headingAdd = 0;

            fov = OriginalFov;
            SetProjectionMatrix(fov, DeviceWidth, DeviceHeight, Near, Far, ref projectionMatrix);
        }

        /// <summary>
        /// Adds one target per non-null child element with vertical angles allowed, so targets with
        /// an altitude can sit above or below the horizon.
        /// </summary>
        private void CreateARTargetListFromDataContent()
        {
            foreach(DataContentPageElement element in contentPageElement.Childs)
            {
                if (element != null)
                {
                    AddTarget(element, true);
                }
            }
        }

        /// <summary>
        /// Keeps the street-view reference only if the element has children and the URL's query
        /// string yields coordinates, which then become the viewer position. Otherwise startUrl
        /// stays empty and StartRender shows the wrong-URL text.
        /// </summary>
        private void GetStartUrl()
        {
            startUrl = string.Empty;

            if (contentPageElement.Childs != null && contentPageElement.Childs.Length != 0)
            {
                startUrl = contentPageElement.StreetViewReference;

                if (!CheckAndGetStartUrlCoordinates(true))
                {
                    startUrl = string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds one ARTarget from an element, computing its bearing, vertical angle and
        /// great-circle distance from the viewer. The target is appended only if it passes the
        /// range rule at the end.
        /// </summary>
        private void AddTarget(DataContentPageElement element, bool useVerticalAngles)
        {
            double n1, n2;
            double d1, d2;
            double angleCos;
            double angleSin;
            double horzAngle;
            double vertAngle;

            ARTarget target = new ARTarget { Id = element.Id, LinkedId = element.LinkedPageId, NameTarget = element.Title, SubNameTarget = element.Subtitle, Image = element.PinContentThumbnail, Latitude = element.Latitude, Longitude = element.Longitude, Altitude = element.Altitude };

            // n1 is the north–south leg and n2 the east–west leg, each measured along one
            // coordinate with the other held fixed. They are then signed so that north and east
            // are positive.
            n1 = FindDistFrom2Points(myLatitude, myLongitude, target.Latitude, myLongitude);
            n2 = FindDistFrom2Points(myLatitude, myLongitude, myLatitude, target.Longitude);

            if (myLatitude > target.Latitude)
            {
                n1 = -n1;
            }

            if (myLongitude > target.Longitude)
            {
                n2 = -n2;
            }

            d1 = Math.Sqrt(n1 * n1 + n2 * n2);

            angleCos = n1 / d1;
            angleSin = n2 > 0 ? 1 : -1;

            // The angle runs clockwise from north. Due east gives n1 = 0, acos(0) = π/2 and sign
            // +1, so π/2; due west gives −π/2, which the wrap below turns into 3π/2. A target at
            // the viewer's exact position gives d1 = 0, making the angle NaN.
            horzAngle = angleSin * Math.Acos(angleCos);

            if (arMode == ARMode.LIVE && Device.RuntimePlatform == Device.iOS)
            {
                // Live iOS targets get the same quarter-turn offset as the iOS rotation frame.
                horzAngle = horzAngle + Math.PI / 2;
            }

            if (horzAngle < 0)
            {
                horzAngle = horzAngle + 2 * Math.PI;
            }

            target.HorizontalAngle = horzAngle;

            target.Distance = FindDistFrom2Points(myLatitude, myLongitude, target.Latitude, target.Longitude);

            // Without either altitude, the target is placed level with the viewer. n2 below is
            // then 0, and the vertical angle comes out as π/2.
            if (target.Altitude == 0 || myAltitude == 0)
            {
                target.Altitude = myAltitude;
                useVerticalAngles = false;
            }

            n1 = target.Distance;
            n2 = target.Altitude - myAltitude;
            d2 = Math.Sqrt(n1 * n1 + n2 * n2);

            angleCos = n1 / d2;
            angleSin = n2 > 0 ? 1 : -1;

            // π/2 means level, and larger values mean higher. With distance 100 and height
            // difference +100, acos(0.707) = π/4, giving 3π/4; the same drop gives π/4. Distance 0
            // with equal altitude gives d2 = 0 and NaN.
            vertAngle = Math.PI / 2 + angleSin * Math.Acos(angleCos);

            target.VerticalAngle = vertAngle;

            // In LIVE mode, targets built without vertical angles are forced level; all online
            // targets are built that way.
            if (arMode == ARMode.LIVE && useVerticalAngles == false)
            {
                target.VerticalAngle = Math.PI / 2;
            }

            // Targets at (0, 0), including the padding from BuildAllTargets, skip the range test.
            // All others need Distance ≤ maxDistance.
            if (target.Latitude == 0 && target.Longitude == 0)
            {
                ARTargetList.Add(target);
            }
            else if (target.Distance <= maxDistance)
            {
                ARTargetList.Add(target);
            }
        }

        /// <summary>
        /// Rebuilds ARTargetList from newline-separated online records or, when null, from the
        /// child elements. For a non-negative maxTarget it always ends with exactly maxTarget
        /// entries, farthest first.
        /// </summary>
        public void BuildAllTargets(string onlineTargets)
        {
            if (arMode == ARMode.LIVE)
            {
                // Only LIVE mode reads position from the sensors; other modes keep the position
                // parsed from the start URL.
                myLatitude = ARHook.Latitude;
                myLongitude = ARHook.Longitude;
                myAltitude = ARHook.Altitude;
            }

            noAltitudeDetected = false;

            // An altitude of exactly 0 counts as unknown, and Render then shows the no-altitude
            // notice.
            if (myAltitude == 0)
            {
                noAltitudeDetected = true;
            }

            ARTargetList.Clear();

            if (onlineTargets != null)
            {
                string[] targetList = onlineTargets.Split(new[] { '\n' });

                foreach (string currentTarget in targetList)
                {
                    string[] properties = currentTarget.Split(new[] { ';' });

                    if (properties != null && properties.Length == 5)
                    {
                        string currentName = properties[0];
                        double currentLatitude = Convert.ToDouble(properties[1], CultureInfo.InvariantCulture);
                        double currentLongitude = Convert.ToDouble(properties[2], CultureInfo.InvariantCulture);
                        double currentAltitude = Convert.ToDouble(properties[3], CultureInfo.InvariantCulture);
                        string currentImage = properties[4];

                        // Records carrying this device's own name are skipped.
                        if (currentName != PhoneName)
                        {
                            // Title takes the image field and Subtitle the name; the coordinates
                            // are narrowed to float.
                            DataContentPageElement element = new DataContentPageElement { Id = 0, LinkedPageId = 0, Title = currentImage, Subtitle = currentName, Image = null, Latitude = (float)currentLatitude, Longitude = (float)currentLongitude, Altitude = (float)currentAltitude };
                            AddTarget(element, false);
                        }
                    }
                }
            }
            else
            {
                CreateARTargetListFromDataContent();
            }

            // Padding targets at (0, 0) bring the count up to maxTarget. They always pass
            // AddTarget's filter, and Render keeps them hidden.
            for (int i = ARTargetList.Count; i < maxTarget; i++)
            {
                DataContentPageElement element = new DataContentPageElement { Id = 0, LinkedPageId = 0, Title = null, Subtitle = null, Image = null, Latitude = 0, Longitude = 0, Altitude = 0 };
                AddTarget(element, true);
            }

            // Sorting nearest first and removing from the end keeps the maxTarget nearest targets.
            // The final sort puts the farthest at index 0, and Render pairs index i of this list
            // with view i.
            ARTargetList = ARTargetList.OrderBy(x => x.Distance).ToList();

            for (int i = ARTargetList.Count - 1; i >= 0; i--)
            {
                if (i >= maxTarget)
                {
                    ARTargetList.RemoveAt(i);
                }
            }

            ARTargetList = ARTargetList.OrderByDescending(x => x.Distance).ToList();
        }

        /// <summary>
        /// Render indexes this list with every target index, so it must hold at least as many views
        /// as ARTargetList.
        /// </summary>
        public void UpdateArViewElements(List<ARViewElement> arViewElementList)
        {
            this.arViewElementList = arViewElementList;
        }

        /// <summary>
        /// Render, StartRender and Zoom all use these controls, so this must be called before
        /// StartRender.
        /// </summary>
        public void InitUI(WebViewer webView, CameraPreview camera, List<ARViewElement> arViewElementList, LabelViewDefault instructionLabel, ButtonViewDefault calibrateButton, Image compassImage)
        {
            this.webView = webView;
            this.camera = camera;
            this.arViewElementList = arViewElementList;
            this.instructionLabel = instructionLabel;
            this.calibrateButton = calibrateButton;
            this.compassImage = compassImage;
        }

        public void StartRender()
        {
            if (arMode != ARMode.LIVE)
            {
                // Outside LIVE mode, loading the page starts two loops. CheckIfStartPageReady
                // polls every second until the page settles, and Render reschedules itself every
                // WaitTimeWebFPS milliseconds until Stop.
                if (startUrl != string.Empty)
                {
                    webView.Source = startUrl;

                    CheckIfStartPageReady();
                    Render();
                }
                else
                {
                    instructionLabel.Label.Text = GlobalResources.WrongURL;
                    calibrateButton.IsVisible = false;
                }
            }
            else
            {
                // In live mode the timer repeats for as long as it returns true. It ends once
                // Stop sets stopWebTimer.
                Device.StartTimer(TimeSpan.FromMilliseconds(MotionFPS), () =>
                {
                    Render();
                    return !stopWebTimer;
                });
            }
        }

        /// <summary>
        /// Updates the view rotation for one frame, from page values or smoothed sensors, rebuilds
        /// the projection, then places or hides one view per target. Outside LIVE mode it also
        /// schedules the next frame.
        /// </summary>
        private void Render()
        {
            if (RenderEnabled)
            {
                if (arMode != ARMode.LIVE)
                {
                    // First frame after the page is judged ready: the web view and compass are
                    // shown and the instructions hidden.
                    if (ShouldCalibrate)
                    {
                        InitWebView();

                        ShouldCalibrate = false;

                        instructionLabel.IsVisible = false;
                        calibrateButton.IsVisible = false;
                        compassImage.IsVisible = true;
                    }
                    else if (noAltitudeDetected)
                    {
                        instructionLabel.IsVisible = true;
                        instructionLabel.Label.Text = GlobalResources.NoAltitudeDetected;
                    }

                    // CreateRotationFromUrl is async void and returns at its first await, so this
                    // frame draws with the matrix left by an earlier read. Assigning viewMatrix
                    // shares the same array, so values later written into viewMatrix also reach
                    // viewRotationMatrix.
                    CreateRotationFromUrl();

                    viewRotationMatrix = viewMatrix;
                }
                else
                {
                    // Calibration spans many frames: the first frame only resets counters, later
                    // frames advance calibrationTimer by one, and the result is applied on the
                    // frame the timer runs out.
                    if (ShouldCalibrate)
                    {
                        if (calibrating == false)
                        {
                            calibrationMovementSum = 0;
                            calibrationTimer = 0;

                            calibrating = true;

                            instructionLabel.IsVisible = true;
                            calibrateButton.IsVisible = false;
                            compassImage.IsVisible = false;
                        }
                        else
                        {
                            // While the timer is 0–32, smoothing runs without recording movement.
                            // After that the label counts down calibrationTime + 33 − timer, from
                            // 30 to 0, and movement is summed. Completion comes at timer 64, after
                            // 32 recorded frames.
                            if (calibrationTimer < MotionFPS)
                            {
                                instructionLabel.Label.Text = GlobalResources.DontMoveYourPhone;

                                CreateRotationWithHistory(ARHook.Rotation, false);
                            }
                            else
                            {
                                instructionLabel.Label.Text = string.Format("{0:0}", calibrationTime + MotionFPS - calibrationTimer);

                                CreateRotationWithHistory(ARHook.Rotation, true);

                                if (calibrationTimer >= calibrationTime + MotionFPS)
                                {
                                    calibrationComplete = true;
                                }
                            }
                            calibrationTimer++;
                        }

                        // The summed movement is divided by calibrationTime / MotionFPS (about
                        // 0.92), clamped to [0, 1] and saved. A device that moved more during
                        // calibration therefore gets more readings averaged, now and after the
                        // next InitVariables.
                        if (calibrationComplete)
                        {
                            calibrationMovementSum /= (calibrationTime / MotionFPS);

                            rotationHistoryFactor = Math.Pow(calibrationMovementSum, 1);
                            rotationHistoryFactor = Math.Min(1, Math.Max(0, rotationHistoryFactor));

                            Settings.DeviceMotionRotationValue = rotationHistoryFactor;

                            ShouldCalibrate = false;
                            calibrating = false;
                            calibrationComplete = false;

                            instructionLabel.IsVisible = false;
                            calibrateButton.IsVisible = true;
                            compassImage.IsVisible = true;
                        }
                    }
                    else if (noAltitudeDetected)
                    {
                        instructionLabel.IsVisible = true;
                        instructionLabel.Label.Text = GlobalResources.NoAltitudeDetected;
                    }

                    // Android builds the view from a smoothed heading and elevation; other
                    // platforms use the smoothed full rotation matrix.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        CreateHeadingWithHistory(ARHook.Heading);
                        // Elevation is negated and shifted by π/2 before smoothing.
                        // MultiplyMatrix(B, A) gives B·A, so the heading rotation about Z applies
                        // first and the X rotation by −elevation second.
                        CreateElevationWithHistory((-ARHook.Elevation) + Math.PI / 2);

                        SetZRotationMatrix(heading, ref matrixA);
                        SetXRotationMatrix(-elevation, ref matrixB);
                        MultiplyMatrix(matrixB, matrixA, ref viewRotationMatrix);

                    }
                    else
                    {
                        // Each of the nine sensor matrix entries is averaged separately and then
                        // used directly as the view rotation.
                        CreateRotationWithHistory(ARHook.Rotation, false);
                        SetViewMatrix(rotation, ref viewMatrix);

                        viewRotationMatrix = viewMatrix;
                    }

                    // The compass uses the raw sensor heading plus headingAdd, converted to
                    // degrees, not the smoothed value.
                    heading = (ARHook.Heading + headingAdd) / Math.PI * 180;
                    compassHeading = heading;
                }

                compassImage.Rotation = -compassHeading;

                // Rebuilt every frame so that a fov changed by Zoom or read from the page takes
                // effect.
                SetProjectionMatrix(fov, DeviceWidth, DeviceHeight, Near, Far, ref projectionMatrix);

                if (arViewElementList.Count > 0)
                {
                    for (int currentIndex = 0; currentIndex < ARTargetList.Count; currentIndex++)
                    {
                        double horizontalAngle, verticalAngle, distance;
                        double scale;

                        ARTarget currentRenderTarget = ARTargetList[currentIndex];

                        horizontalAngle = currentRenderTarget.HorizontalAngle;
                        verticalAngle = currentRenderTarget.VerticalAngle;
                        distance = currentRenderTarget.Distance;
                        // Farther targets are drawn smaller down to half size. With maxDistance
                        // 10000, a distance of 2000 gives 0.8, and 8000 gives 0.2, which is raised
                        // to 0.5.
                        scale = Math.Max((maxDistance - distance) / maxDistance, 0.5);

                        // Spherical target position → rotated into view space → clip space →
                        // screen pixels plus the undivided clip z.
                        GetVector(horizontalAngle, verticalAngle, distance, ref vector);
                        MultiplyVector(viewRotationMatrix, vector, ref viewVector);
                        MultiplyVector(projectionMatrix, viewVector, ref projectionVector);
                        GetPixel(projectionVector, DeviceWidth, DeviceHeight, Near, Far, ref pixelCoordinate);

                        ARViewElement currentElement = arViewElementList[currentIndex];

                        if (ShouldCalibrate == false && ShowTargets)
                        {
                            // With this projection, clip z = −1.0002·z_view − 2.0002, so it is
                            // positive only when view-space z is below about −2, that is, more
                            // than about 2 units ahead along −z.
                            if (pixelCoordinate[2] > 0)
                            {
                                // A target with either coordinate equal to 0 is hidden, which
                                // covers the padding entries.
                                if (currentRenderTarget.Latitude != 0 && currentRenderTarget.Longitude != 0)
                                {
                                    currentElement.Scale = scale;
                                    // The view is centred on the projected pixel by offsetting
                                    // half its current width and height.
                                    AbsoluteLayout.SetLayoutBounds(currentElement, new Rectangle(pixelCoordinate[0] - 0.5 * currentElement.Width, pixelCoordinate[1] - 0.5 * currentElement.Height, currentElement.Width, currentElement.Height));

                                    currentElement.IsVisible = true;
                                }
                                else
                                {
                                    currentElement.IsVisible = false;
                                }
                            }
                            else
                            {
                                currentElement.IsVisible = false;
                            }
                        }
                        else
                        {
                            currentElement.IsVisible = false;
                        }
                    }
                }
            }
            else
            {
                // Hides one view per target, so the view list must be at least as long as
                // ARTargetList here too.
                for (int i = 0; i < ARTargetList.Count; i++)
                {
                    arViewElementList[i].IsVisible = false;
                }

                instructionLabel.Label.Text = GlobalResources.Loading;
                instructionLabel.IsVisible = true;
                calibrateButton.IsVisible = false;
                compassImage.IsVisible = false;
            }

            // Each frame schedules exactly one successor, so a single chain runs until Stop sets
            // stopWebTimer.
            if (arMode != ARMode.LIVE && !stopWebTimer)
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(WaitTimeWebFPS), () =>
                {
                    Render();
                    return false;
                });
            }
        }

        private void CreateHeadingWithHistory(double h)
        {
            double heading = 0;

            // When the new reading jumps by more than π from the previous one, it has crossed the
            // 0/2π seam. It is shifted by 2π toward the previous reading so that the average does
            // not land halfway around the circle.
            if (Math.Abs(h - headingHistoryList[HeadingHistorySize - 1]) > Math.PI)
            {
                // For example, with a previous reading of 6.2 and a new one of 0.1, the gap 6.1
                // exceeds π, so the stored value becomes 0.1 + 2π ≈ 6.38.
                h = h > headingHistoryList[HeadingHistorySize - 1] ? h - 2 * Math.PI : h + 2 * Math.PI;
            }

            headingHistoryList.RemoveAt(0);
            headingHistoryList.Add(h);

            // With a factor of 0.5 this averages the newest 15 of 30 readings. The clamp keeps at
            // least 1 and at most 29.
            int headingAmount = (int)(rotationHistoryFactor * headingHistoryList.Count);
            headingAmount = Math.Min(headingHistoryList.Count - 1, Math.Max(1, headingAmount));

            for(int i = headingHistoryList.Count - headingAmount; i < headingHistoryList.Count; i++)
            {
                heading += headingHistoryList[i] / headingAmount;
            }

            // Only a negative average is brought back by 2π; an average above 2π is stored as is.
            if (heading < 0)
            {
                heading += 2 * Math.PI;
            }

            this.heading = heading;
        }

        /// <summary>
        /// Works like the heading smoothing, with the same window size, but without the seam
        /// correction.
        /// </summary>
        private void CreateElevationWithHistory(double e)
        {
            double elevation = 0;

            elevationHistoryList.RemoveAt(0);
            elevationHistoryList.Add(e);

            int elevationAmount = (int)(rotationHistoryFactor * elevationHistoryList.Count);
            elevationAmount = Math.Min(elevationHistoryList.Count - 1, Math.Max(1, elevationAmount));

            for (int i = elevationHistoryList.Count - elevationAmount; i < elevationHistoryList.Count; i++)
            {
                elevation += elevationHistoryList[i] / elevationAmount;
            }

            this.elevation = elevation;
        }

        /// <summary>
        /// Stores a clone, so later changes to the sensor's array cannot alter the history. The
        /// element-wise change against the previous raw reading is measured before averaging the
        /// newest slice into rotation.
        /// </summary>
        private void CreateRotationWithHistory(double[] r, bool recordRotationMovement)
        {
            rotationHistoryList.RemoveAt(0);
            rotationHistoryList.Add((double[])r.Clone());

            previousRotationDifference = 0;

            for (int i = 0; i < 9; i++)
            {
                // The float cast rounds each difference to single precision before it is added.
                previousRotationDifference += (float)Math.Abs(previousRotation[i] - r[i]);
                previousRotation[i] = r[i];
            }

            if (recordRotationMovement)
            {
                calibrationMovementSum += previousRotationDifference;
            }

            int rotationAmount = (int)(rotationHistoryFactor * rotationHistoryList.Count);
            rotationAmount = Math.Min(rotationHistoryList.Count - 1, Math.Max(1, rotationAmount));

            int startCount = rotationHistoryList.Count - rotationAmount;

            // Each stored value is divided by rotationAmount before being added, so the sum is the
            // mean of the newest rotationAmount matrices.
            for (int i = 0; i < 9; i++)
            {
                rotationSum[i] = 0;

                for (int k = startCount; k < rotationHistoryList.Count; k++)
                {
                    rotationSum[i] += rotationHistoryList[k][i] / rotationAmount;
                }
            }

            for (int i = 0; i < 9; i++)
            {
                rotation[i] = rotationSum[i];
            }
        }

        /// <summary>
        /// Reads the page's view angles and field of view and builds viewMatrix from them. It also
        /// sets ShowTargets and fov, which the next Render frames use.
        /// </summary>
        private async void CreateRotationFromUrl()
        {
            double horiz_angle = 0;
            double vert_angle = 0;
            double fov = 0;

            // Each read runs script in the page; results may come back quoted, which the Replace
            // calls strip, and a null or empty result gives 0.
            string vertAngle_s = await webView.EvaluateJavascript("document.getElementsByName('vert_angle')[0].value");
            string horizAngle_s = await webView.EvaluateJavascript("document.getElementsByName('horiz_angle')[0].value");
            string fieldOfView_s = await webView.EvaluateJavascript("document.getElementsByName('fov')[0].value");

            vertAngle_s = vertAngle_s?.Replace("\"", string.Empty);
            horizAngle_s = horizAngle_s?.Replace("\"", string.Empty);
            fieldOfView_s = fieldOfView_s?.Replace("\"", string.Empty);

            // The value of the field named vert_angle goes into horiz_angle and the one named
            // horiz_angle into vert_angle. vert_angle then drives the compass and the Z rotation,
            // and horiz_angle the X rotation, both given in degrees and converted to radians.
            horiz_angle = !string.IsNullOrEmpty(vertAngle_s) ? Convert.ToDouble(vertAngle_s, CultureInfo.InvariantCulture) : 0;
            vert_angle = !string.IsNullOrEmpty(horizAngle_s) ? Convert.ToDouble(horizAngle_s, CultureInfo.InvariantCulture) : 0;
            fov = !string.IsNullOrEmpty(fieldOfView_s) ? Convert.ToDouble(fieldOfView_s, CultureInfo.InvariantCulture) : 0;

            ShowTargets = true;

            this.fov = fov;
            compassHeading = vert_angle;

            SetZRotationMatrix(vert_angle / 180 * Math.PI, ref matrixA);
            SetXRotationMatrix(-horiz_angle / 180 * Math.PI, ref matrixB);
            MultiplyMatrix(matrixB, matrixA, ref viewMatrix);
        }

        /// <summary>
        /// Toggles between a 4× camera scale and normal, dividing fov accordingly. It does nothing
        /// until InitUI has supplied a camera.
        /// </summary>
        public void Zoom()
        {
            if (camera != null)
            {
                double scale;

                if (zoom == 1.0)
                {
                    scale = 4.0;
                }
                else
                {
                    scale = 1.0;
                }

                this.fov = OriginalFov / scale;

                camera.Scale = scale;
                zoom = scale;
            }
        }

        /// <summary>
        /// Polls the page once per second, hiding it and disabling rendering until its averaged
        /// HTML length stops growing fast and the start URL still parses. It then sets
        /// ShouldCalibrate so that Render reveals the page.
        /// </summary>
        private async void CheckIfStartPageReady()
        {
            if (webView != null && pageReady == false && !stopWebTimer)
            {
                webView.IsVisible = false;

                RenderEnabled = false;

                int htmlSize = 0;

                try
                {
                    // A failed script call or a non-numeric result leaves htmlSize at 0.
                    htmlSize = Convert.ToInt32(await webView.EvaluateJavascript("document.body.innerHTML.length;"));
                }
                catch(Exception) { }

                htmlSizeHistoryList.RemoveAt(0);
                htmlSizeHistoryList.Add(htmlSize);

                int htmlSizeAverage = 0;

                for (int i = 0; i < htmlSizeHistoryList.Count; i++)
                {
                    // Each sample is halved with integer division before summing, so lengths 5 and
                    // 5 average to 4.
                    htmlSizeAverage += htmlSizeHistoryList[i] / htmlSizeHistoryList.Count;
                }

                // Lengths 0 → 12000 → 12000 → 12000 give averages 6000, 12000 and 12000. The first
                // two rises of 6000 are not below 5000, so the page is ready only on the fourth
                // check, when the rise is 0.
                if (htmlSizeAverage - oldHtmlSizeAverage < htmlSizeAmount && htmlSizeAverage >= oldHtmlSizeAverage && htmlSizeAverage != 0 && CheckAndGetStartUrlCoordinates(false))
                {
                    pageReady = true;
                }
                
                oldHtmlSizeAverage = htmlSizeAverage;
            }

            if (pageReady)
            {
                // Removing the head and appending 0 once per entry refills the two-entry window
                // with zeros without changing its length.
                for (int i = 0; i < htmlSizeHistoryList.Count; i++)
                {
                    htmlSizeHistoryList.RemoveAt(0);
                    htmlSizeHistoryList.Add(0);
                }

                ShouldCalibrate = true;

                this.RenderEnabled = true;
            }
            else
            {
                // Not ready yet: check again in one second.
                Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                {
                    CheckIfStartPageReady();
                    return false;
                });
            }
        }

        /// <summary>
        /// Returns whether startUrl parses. With getCoordinates it also zeroes the viewer position
        /// first and fills it from the URL, so a failed parse leaves 0, 0, 0.
        /// </summary>
        private bool CheckAndGetStartUrlCoordinates(bool getCoordinates)
        {
            if (getCoordinates)
            {
                myLatitude = 0;
                myLongitude = 0;
                myAltitude = 0;
            }

            try
            {
                // Parameters are taken by position, not by name: after the '?' and splitting on
                // '&', the second, third and fourth give latitude, longitude and altitude from the
                // text after '='. Any exception, such as no '?', too few parameters or a
                // non-numeric value, makes the method return false.
                string[] parameterList = startUrl.Split(new[] { '?' })[1].Split(new[] { '&' });

                double parameterLatitude = Convert.ToDouble(parameterList[1].Split(new[] { '=' })[1], CultureInfo.InvariantCulture);
                double parameterLongitude = Convert.ToDouble(parameterList[2].Split(new[] { '=' })[1], CultureInfo.InvariantCulture);
                double parameterAltitude = Convert.ToDouble(parameterList[3].Split(new[] { '=' })[1], CultureInfo.InvariantCulture);

                if (getCoordinates)
                {
                    myLatitude = parameterLatitude;
                    myLongitude = parameterLongitude;
                    myAltitude = parameterAltitude;
                }

                return true;
            }
            catch (Exception) { }

            return false;
        }

        private void InitWebView()
        {
            webView.IsVisible = true;
        }

        public int GetMaxTarget() { return maxTarget; }
        public double GetMyLatitude() { return myLatitude; }
        public double GetMyLongitude() { return myLongitude; }
        public double GetMyAltitude() { return myAltitude; }

        /// <summary>
        /// Haversine great-circle distance between two points given in degrees.
        /// </summary>
        private double FindDistFrom2Points(double lat1, double long1, double lat2, double long2)
        {
            double degToRad, distLongitude, a, c;

            degToRad = Math.PI / 180;

            distLongitude = (long2 - long1) * degToRad;
            a = Math.Pow(Math.Sin((lat2 - lat1) * degToRad / 2), 2) + Math.Cos(lat1 * degToRad) * Math.Cos(lat2 * degToRad) * Math.Pow(Math.Sin(distLongitude / 2), 2);
            c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

            // The central angle c in radians is scaled by 6378137, so one degree of latitude comes
            // out near 111319, the same unit that maxDistance is compared in.
            return 6378137 * c;
        }

        private void GetEulerAnglesFromRotation(double[] r, ref double[] euler)
        {
            double a, b, c;

            double r00 = r[0];
            double r01 = r[1];
            double r02 = -r[2];

            double r12 = r[6];
            double r22 = r[10];

            if (r02 < 1)
            {
                if (r02 > -1)
                {
                    b = Math.Asin(r02);
                    c = Math.Atan2(r01, r00);
                    a = Math.Atan2(r12, r22);
                }
                else
                {
                    b = -(Math.PI / 2);
                    c = Math.Atan2(-r[9], r[5]);
                    a = 0;
                }
            }
            else
            {
                b = Math.PI / 2;
                c = -Math.Atan2(-r[9], r[5]);
                a = 0;
            }

            euler[0] = a;
            euler[1] = b;
            euler[2] = c;
        }

        /// <summary>
        /// Converts a bearing (clockwise from north), an angle from straight down and a distance
        /// into x east, y north and z up. Because sin(π − v) = sin v and cos(π − v) = −cos v, both
        /// branches give the same vector; level targets at bearing 0 yield (0, d, 0).
        /// </summary>
        private void GetVector(double horizAngle, double vertAngle, double dist, ref double[] resultVector)
        {
            double x, y, z;

            if(arMode != ARMode.LIVE)
            {
                x = dist * Math.Sin(horizAngle) * Math.Sin(vertAngle);
                y = dist * Math.Cos(horizAngle) * Math.Sin(vertAngle);
                z = dist * -Math.Cos(vertAngle);
            }
            else
            {
                vertAngle = Math.PI - vertAngle;

                x = dist * Math.Sin(horizAngle) * Math.Sin(vertAngle);
                y = dist * Math.Cos(horizAngle) * Math.Sin(vertAngle);
                z = dist * Math.Cos(vertAngle);
            }

            resultVector[0] = x;
            resultVector[1] = y;
            resultVector[2] = z;
            resultVector[3] = 1;
        }

        private void SetIdentityMatrix(ref double[] matrix)
        {
            matrix[0] = 1;
            matrix[1] = 0;
            matrix[2] = 0;
            matrix[3] = 0;

            matrix[4] = 0;
            matrix[5] = 1;
            matrix[6] = 0;
            matrix[7] = 0;

            matrix[8] = 0;
            matrix[9] = 0;
            matrix[10] = 1;
            matrix[11] = 0;

            matrix[12] = 0;
            matrix[13] = 0;
            matrix[14] = 0;
            matrix[15] = 1;
        }

        /// <summary>
        /// MultiplyVector reads index 4·c + r as row r, column c, so r[0], r[1] and r[2] become the
        /// first column. Read row by row, the sensor matrix is therefore applied transposed.
        /// </summary>
        private void SetViewMatrix(double[] rotationMatrix, ref double[] viewMatrix)
        {
            viewMatrix[0] = rotationMatrix[0];
            viewMatrix[1] = rotationMatrix[1];
            viewMatrix[2] = rotationMatrix[2];
            viewMatrix[3] = 0;

            viewMatrix[4] = rotationMatrix[3];
            viewMatrix[5] = rotationMatrix[4];
            viewMatrix[6] = rotationMatrix[5];
            viewMatrix[7] = 0;

            viewMatrix[8] = rotationMatrix[6];
            viewMatrix[9] = rotationMatrix[7];
            viewMatrix[10] = rotationMatrix[8];
            viewMatrix[11] = 0;

            viewMatrix[12] = 0;
            viewMatrix[13] = 0;
            viewMatrix[14] = 0;
            viewMatrix[15] = 1;
        }

        private void SetYRotationMatrix(double axisAngleZ, ref double[] rotationMatrix)
        {
            rotationMatrix[0] = Math.Cos(axisAngleZ);
            rotationMatrix[1] = 0;
            rotationMatrix[2] = -Math.Sin(axisAngleZ);
            rotationMatrix[3] = 0;

            rotationMatrix[4] = 0;
            rotationMatrix[5] = 1;
            rotationMatrix[6] = 0;
            rotationMatrix[7] = 0;

            rotationMatrix[8] = Math.Sin(axisAngleZ);
            rotationMatrix[9] = 0;
            rotationMatrix[10] = Math.Cos(axisAngleZ);
            rotationMatrix[11] = 0;

            rotationMatrix[12] = 0;
            rotationMatrix[13] = 0;
            rotationMatrix[14] = 0;
            rotationMatrix[15] = 1;
        }

        /// <summary>
        /// In the 4·column + row layout, column 0 is (cos, sin) and column 1 is (−sin, cos): a
        /// rotation by the given angle about Z.
        /// </summary>
        private void SetZRotationMatrix(double axisAngleY, ref double[] rotationMatrix)
        {
            rotationMatrix[0] = Math.Cos(axisAngleY);
            rotationMatrix[1] = Math.Sin(axisAngleY);
            rotationMatrix[2] = 0;
            rotationMatrix[3] = 0;

            rotationMatrix[4] = -Math.Sin(axisAngleY);
            rotationMatrix[5] = Math.Cos(axisAngleY);
            rotationMatrix[6] = 0;
            rotationMatrix[7] = 0;

            rotationMatrix[8] = 0;
            rotationMatrix[9] = 0;
            rotationMatrix[10] = 1;
            rotationMatrix[11] = 0;

            rotationMatrix[12] = 0;
            rotationMatrix[13] = 0;
            rotationMatrix[14] = 0;
            rotationMatrix[15] = 1;
        }

        /// <summary>
        /// Column 1 is (0, cos, sin) and column 2 is (0, −sin, cos): a rotation by the given angle
        /// about X.
        /// </summary>
        private void SetXRotationMatrix(double axisAngleX, ref double[] rotationMatrix)
        {
            rotationMatrix[0] = 1;
            rotationMatrix[1] = 0;
            rotationMatrix[2] = 0;
            rotationMatrix[3] = 0;

            rotationMatrix[4] = 0;
            rotationMatrix[5] = Math.Cos(axisAngleX);
            rotationMatrix[6] = Math.Sin(axisAngleX);
            rotationMatrix[7] = 0;

            rotationMatrix[8] = 0;
            rotationMatrix[9] = -Math.Sin(axisAngleX);
            rotationMatrix[10] = Math.Cos(axisAngleX);
            rotationMatrix[11] = 0;

            rotationMatrix[12] = 0;
            rotationMatrix[13] = 0;
            rotationMatrix[14] = 0;
            rotationMatrix[15] = 1;
        }

        /// <summary>
        /// Builds a symmetric perspective frustum in the column layout MultiplyVector expects. For
        /// fov 34.5° and Near 1, the top edge is tan(17.25°) ≈ 0.31, so entry 5 is about 3.22.
        /// </summary>
        private void SetProjectionMatrix(double fovY, double w, double h, double front, double back, ref double[] projectionMatrix)
        {
            double aspectRatio;

            // The ratio is always the shorter side over the longer one, so it never exceeds 1 and
            // fovY spans the longer screen side. For 1080×1920 it is 0.5625, making right ≈ 0.175
            // and entry 0 ≈ 5.72.
            if (h >= w)
            {
                aspectRatio = w / h;
            }
            else
            {
                aspectRatio = h / w;
            }

            double degToRad = Math.PI / 180;

            double left, right;
            double bottom, top;

            double top_a;

            double near = front;
            double far = back;

            double fov_factor = Math.Tan((fovY * 0.50f) * degToRad);

            top_a = near * fov_factor;
            bottom = -top_a;
            top = top_a;

            right = top_a * aspectRatio;
            left = -right;

            projectionMatrix[0] = (2 * near) / (right - left);
            projectionMatrix[1] = 0;
            projectionMatrix[2] = (right + left) / (right - left);
            projectionMatrix[3] = 0;

            projectionMatrix[4] = 0;
            projectionMatrix[5] = (2 * near) / (top - bottom);
            projectionMatrix[6] = (top + bottom) / (top - bottom);
            projectionMatrix[7] = 0;

            projectionMatrix[8] = 0;
            projectionMatrix[9] = 0;
            // Entry 11 = −1 makes the fourth output equal to −z_view, the divisor GetPixel uses;
            // entries 10 and 14 map depth between Near and Far.
            projectionMatrix[10] = -(far + near) / (far - near);
            projectionMatrix[11] = -1;

            projectionMatrix[12] = 0;
            projectionMatrix[13] = 0;
            projectionMatrix[14] = -(2 * far * near) / (far - near);
            projectionMatrix[15] = 0;
        }

        /// <summary>
        /// Computes matrix1 · matrix2 in the 4·column + row layout, so the resulting transform
        /// applies matrix2 first.
        /// </summary>
        private void MultiplyMatrix(double[] matrix1, double[] matrix2, ref double[] resultMatrix)
        {
            resultMatrix[0] = matrix1[0] * matrix2[0] + matrix1[4] * matrix2[1] + matrix1[8] * matrix2[2] + matrix1[12] * matrix2[3];
            resultMatrix[1] = matrix1[1] * matrix2[0] + matrix1[5] * matrix2[1] + matrix1[9] * matrix2[2] + matrix1[13] * matrix2[3];
            resultMatrix[2] = matrix1[2] * matrix2[0] + matrix1[6] * matrix2[1] + matrix1[10] * matrix2[2] + matrix1[14] * matrix2[3];
            resultMatrix[3] = matrix1[3] * matrix2[0] + matrix1[7] * matrix2[1] + matrix1[11] * matrix2[2] + matrix1[15] * matrix2[3];

            resultMatrix[4] = matrix1[0] * matrix2[4] + matrix1[4] * matrix2[5] + matrix1[8] * matrix2[6] + matrix1[12] * matrix2[7];
            resultMatrix[5] = matrix1[1] * matrix2[4] + matrix1[5] * matrix2[5] + matrix1[9] * matrix2[6] + matrix1[13] * matrix2[7];
            resultMatrix[6] = matrix1[2] * matrix2[4] + matrix1[6] * matrix2[5] + matrix1[10] * matrix2[6] + matrix1[14] * matrix2[7];
            resultMatrix[7] = matrix1[3] * matrix2[4] + matrix1[7] * matrix2[5] + matrix1[11] * matrix2[6] + matrix1[15] * matrix2[7];

            resultMatrix[8] = matrix1[0] * matrix2[8] + matrix1[4] * matrix2[9] + matrix1[8] * matrix2[10] + matrix1[12] * matrix2[11];
            resultMatrix[9] = matrix1[1] * matrix2[8] + matrix1[5] * matrix2[9] + matrix1[9] * matrix2[10] + matrix1[13] * matrix2[11];
            resultMatrix[10] = matrix1[2] * matrix2[8] + matrix1[6] * matrix2[9] + matrix1[10] * matrix2[10] + matrix1[14] * matrix2[11];
            resultMatrix[11] = matrix1[3] * matrix2[8] + matrix1[7] * matrix2[9] + matrix1[11] * matrix2[10] + matrix1[15] * matrix2[11];

            resultMatrix[12] = matrix1[0] * matrix2[12] + matrix1[4] * matrix2[13] + matrix1[8] * matrix2[14] + matrix1[12] * matrix2[15];
            resultMatrix[13] = matrix1[1] * matrix2[12] + matrix1[5] * matrix2[13] + matrix1[9] * matrix2[14] + matrix1[13] * matrix2[15];
            resultMatrix[14] = matrix1[2] * matrix2[12] + matrix1[6] * matrix2[13] + matrix1[10] * matrix2[14] + matrix1[14] * matrix2[15];
            resultMatrix[15] = matrix1[3] * matrix2[12] + matrix1[7] * matrix2[13] + matrix1[11] * matrix2[14] + matrix1[15] * matrix2[15];
        }

        /// <summary>
        /// Computes matrix · vector with the same layout: entries 0, 4, 8 and 12 form the first
        /// row.
        /// </summary>
        private void MultiplyVector(double[] matrix, double[] vector, ref double[] resultVector)
        {
            resultVector[0] = matrix[0] * vector[0] + matrix[4] * vector[1] + matrix[8] * vector[2] + matrix[12] * vector[3];
            resultVector[1] = matrix[1] * vector[0] + matrix[5] * vector[1] + matrix[9] * vector[2] + matrix[13] * vector[3];
            resultVector[2] = matrix[2] * vector[0] + matrix[6] * vector[1] + matrix[10] * vector[2] + matrix[14] * vector[3];
            resultVector[3] = matrix[3] * vector[0] + matrix[7] * vector[1] + matrix[11] * vector[2] + matrix[15] * vector[3];
        }

        /// <summary>
        /// Turns a clip-space vector into screen pixels and passes its undivided z on as the
        /// visibility test for Render.
        /// </summary>
        private void GetPixel(double[] vector, double screenWidth, double screenHeight, double near, double far, ref double[] resultCoordinate)
        {
            // Only x and y are divided by w, in place, so the caller's projectionVector is
            // changed.
            vector[0] = vector[0] / vector[3];
            vector[1] = vector[1] / vector[3];

            double pixelCoordinateX;
            double pixelCoordinateY;

            if (!landscapeRightMode)
            {
                // Normalised device coordinates −1…1 map onto the full screen with y flipped: (0,
                // 0) lands at the centre and (1, 1) at the top-right corner.
                pixelCoordinateX = ((1 + vector[0]) * (screenWidth / 2));
                pixelCoordinateY = ((1 - vector[1]) * (screenHeight / 2));
            }
            else
            {
                // In landscape-right mode, clip y drives screen x and clip x drives screen y, both
                // flipped.
                pixelCoordinateX = ((1 - vector[1]) * (screenWidth / 2));
                pixelCoordinateY = ((1 - vector[0]) * (screenHeight / 2));
            }

            resultCoordinate[0] = pixelCoordinateX;
            resultCoordinate[1] = pixelCoordinateY;
            resultCoordinate[2] = vector[2];
        }

        private void PrintMatrix(double[] matrix)
        {
        }

        private void PrintVector(double[] vector)
        {
        }
    }
}

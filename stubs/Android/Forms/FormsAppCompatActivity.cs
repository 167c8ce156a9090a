// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: LoadApplication shows the
// application's MainPage in the activity, the life cycle drives Application start/sleep/resume as XF's
// activity does, and the back key goes to the Forms pages before the activity finishes.
using System;
using AndroidX.AppCompat.App;
using ABundle = Android.OS.Bundle;
using AFrameLayout = Android.Widget.FrameLayout;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        enum State { None, Create, Start, Resume, Pause, Stop, Restart, Destroy }
        Application application;
        AFrameLayout layout;
        State previous, current;

        protected override void OnCreate(ABundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            layout = new AFrameLayout(this);
            SetContentView(layout);
            Change(State.Create);
        }

        protected void LoadApplication(Application application)
        {
            // Calling LoadApplication before OnCreate is not checked here. The layout is still
            // null then, so ShowMainPage fails with a NullReferenceException. XF's activity checks
            // this first and throws an InvalidOperationException that asks whether base.OnCreate
            // was called.
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) ShowMainPage(); };
            ShowMainPage();
        }

        void ShowMainPage()
        {
            layout.RemoveAllViews();
            var page = application.MainPage;
            if (page == null) return;
            var renderer = Platform.GetRenderer(page) ?? Platform.CreateRendererWithContext(page, this);
            layout.AddView(renderer.View);
        }

        public override void OnBackPressed()
        {
            var modal = application?.MainPage?.Navigation.ModalStack;
            var root = modal != null && modal.Count > 0 ? modal[modal.Count - 1] : application?.MainPage;
            if (root?.SendBackButtonPressed() == true) return;
            base.OnBackPressed();
        }

        protected override void OnStart() { base.OnStart(); Change(State.Start); }
        protected override void OnRestart() { base.OnRestart(); Change(State.Restart); }
        protected override void OnResume() { base.OnResume(); Change(State.Resume); }
        protected override void OnPause() { base.OnPause(); Change(State.Pause); }
        protected override void OnStop() { base.OnStop(); Change(State.Stop); }
        protected override void OnDestroy() { base.OnDestroy(); Change(State.Destroy); }

        void Change(State s)
        {
            previous = current; current = s;
            if (application == null) return;
            if (previous == State.Create && current == State.Start) application.SendStart();
            else if (previous == State.Restart && current == State.Start) application.SendResume();
            else if (previous == State.Pause && current == State.Stop) application.SendSleep();
        }
    }
}

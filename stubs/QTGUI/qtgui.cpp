// Stands in for the Qt GUI library /Library/selnovia/Runtime/libQTGUI.dylib that Selnovia.Modules' GUIFunctions calls
// (DebugImageOut's image viewer, SimpleLocalTeleOP's W/S/D/A window), handing on to OpenCV's highgui.
// A thread of its own makes every highgui call and keeps the windows' events going while a GUI application
// is counted; a teleop key is held while the X server has it down and that window has the keyboard focus.
#include <opencv2/core/core_c.h>
#include <opencv2/highgui.hpp>
#include <opencv2/imgproc.hpp>
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <algorithm>
#include <condition_variable>
#include <list>
#include <mutex>
#include <string>
#include <thread>

struct Win { std::string name; cv::Mat frame; bool teleop = false, dirty = true, shown = false, gone = false; int keys[4] = {}; };

// Never freed: the thread may still wait on them while the process exits.
static std::mutex& mtx = *new std::mutex;
static std::condition_variable& wake = *new std::condition_variable;
static std::list<Win*>& wins = *new std::list<Win*>;
static int apps = 0;
static bool started = false;

// Whether the window with the keyboard focus (or, when the focus follows the pointer, the one under it)
// or one of its parents is titled name.
static bool focused(Display* d, const std::string& name)
{
    Window w, root, parent, *kids;
    int i;
    unsigned u;
    XGetInputFocus(d, &w, &i);
    if (w == PointerRoot) XQueryPointer(d, DefaultRootWindow(d), &root, &w, &i, &i, &i, &i, &u);
    for (; w > PointerRoot && w != DefaultRootWindow(d); w = parent) {
        char* n = nullptr;
        bool match = XFetchName(d, w, &n) && name == n;
        if (n) XFree(n);
        if (match) return true;
        if (!XQueryTree(d, w, &root, &parent, &kids, &u)) return false;
        if (kids) XFree(kids);
    }
    return false;
}

static void pump()
{
    const KeySym keys[4] = { XK_w, XK_s, XK_d, XK_a };
    Display* d = nullptr;
    std::unique_lock<std::mutex> lock(mtx);
    for (;;) {
        char map[32] = {};
        // A window closed between the focus query and the name query is no error.
        if (!d && (d = XOpenDisplay(nullptr))) XSetErrorHandler([](Display*, XErrorEvent*) { return 0; });
        if (d) XQueryKeymap(d, map);
        bool open = false;
        for (auto it = wins.begin(); it != wins.end();) {
            Win* w = *it;
            if (w->shown && (w->gone || apps == 0)) { cv::destroyWindow(w->name); w->shown = false; }
            if (w->gone) { delete w; it = wins.erase(it); continue; }
            if (apps > 0 && w->dirty) {
                if (!w->shown) cv::namedWindow(w->name, cv::WINDOW_AUTOSIZE | cv::WINDOW_GUI_NORMAL);
                cv::imshow(w->name, w->frame);
                w->dirty = false;
                w->shown = true;
            }
            bool focus = w->teleop && w->shown && d && focused(d, w->name);
            for (int k = 0; k < 4; k++) {
                KeyCode c = focus ? XKeysymToKeycode(d, keys[k]) : 0;
                w->keys[k] = c && (map[c / 8] >> (c % 8) & 1);
            }
            open |= w->shown;
            ++it;
        }
        wake.notify_all();
        if (!open) { wake.wait(lock); continue; }
        lock.unlock();
        cv::waitKey(10);
        lock.lock();
    }
}

static Win* add(const char* title, const cv::Mat& frame, bool teleop)
{
    std::lock_guard<std::mutex> lock(mtx);
    Win* w = new Win;
    // highgui knows a window by its name, so a second window of the same title gets a number.
    w->name = title;
    for (int i = 2; std::any_of(wins.begin(), wins.end(), [&](Win* o) { return o->name == w->name; }); i++)
        w->name = std::string(title) + " " + std::to_string(i);
    frame.copyTo(w->frame);
    w->teleop = teleop;
    wins.push_back(w);
    wake.notify_all();
    return w;
}

// Waits for the thread to close the window, so that no highgui call is under way when the caller goes on
// (a process that ends during one crashes in Qt's teardown).
static void remove(Win* w)
{
    if (!w) return;
    std::unique_lock<std::mutex> lock(mtx);
    w->gone = true;
    wake.notify_all();
    wake.wait(lock, [&] { return std::find(wins.begin(), wins.end(), w) == wins.end(); });
}

extern "C" void CreateGUIApplication()
{
    std::lock_guard<std::mutex> lock(mtx);
    apps++;
    if (!started) { started = true; std::thread(pump).detach(); }
    wake.notify_all();
}

// When the count reaches 0 the windows left are closed, as a Qt application's end closes them.
extern "C" void DestroyGUIApplication()
{
    std::unique_lock<std::mutex> lock(mtx);
    if (apps > 0) apps--;
    wake.notify_all();
    wake.wait(lock, [] { return apps > 0 || std::none_of(wins.begin(), wins.end(), [](Win* w) { return w->shown; }); });
}

extern "C" Win* CreateGLViewer(IplImage* image, const char* title) { return add(title, cv::cvarrToMat(image), false); }

// The caller reuses its image, so the frame is copied for the thread to show.
extern "C" void UpdateGLViewer(Win* w, IplImage* image)
{
    std::lock_guard<std::mutex> lock(mtx);
    cv::cvarrToMat(image).copyTo(w->frame);
    w->dirty = true;
    wake.notify_all();
}

extern "C" void DestroyGLViewer(Win* w) { remove(w); }

extern "C" Win* CreateSimpleTeleOp(const char* title)
{
    cv::Mat pad(120, 320, CV_8UC3, cv::Scalar::all(40));
    cv::putText(pad, "W S A D", cv::Point(50, 75), cv::FONT_HERSHEY_SIMPLEX, 1.5, cv::Scalar::all(230), 2);
    return add(title, pad, true);
}

// Each flag is a 4-byte bool: whether W, S, D, A is held.
extern "C" void UpdateSimpleTeleOp(Win* t, int* w, int* s, int* d, int* a)
{
    std::lock_guard<std::mutex> lock(mtx);
    *w = t->keys[0]; *s = t->keys[1]; *d = t->keys[2]; *a = t->keys[3];
}

extern "C" void DestroySimpleTeleOp(Win* t) { remove(t); }

#!/bin/bash
# Builds the Qt GUI library stand-in (qtgui.cpp) into stubs/QTGUI/bin/libselnovia_qtgui.so against Debian's OpenCV highgui.
set -e
cd "$(dirname "$0")"
mkdir -p bin
g++ -shared -fPIC -O2 -o bin/libselnovia_qtgui.so qtgui.cpp -I/usr/include/opencv4 \
    -lopencv_core -lopencv_imgproc -lopencv_highgui -lX11 -pthread

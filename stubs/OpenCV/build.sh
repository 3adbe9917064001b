#!/bin/bash
# Builds the OpenCV stand-in (selnovia_cv.cpp) into stubs/OpenCV/bin/libselnovia_cv.so against Debian's libopencv-dev.
set -e
cd "$(dirname "$0")"
mkdir -p bin
g++ -shared -fPIC -O2 -o bin/libselnovia_cv.so selnovia_cv.cpp -I/usr/include/opencv4 \
    -Wl,--no-as-needed -lopencv_core -lopencv_imgproc -lopencv_highgui -lopencv_videoio -lopencv_imgcodecs -lopencv_video

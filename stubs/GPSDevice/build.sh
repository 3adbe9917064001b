#!/bin/bash
# Builds the libGPSDevice stand-in into this folder; Selnovia.Devices.IO's project copies it beside Selnovia.Devices.IO.dll.
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o libGPSDevice.so GPSDevice.c

# make test: builds the stand-ins and the solution, then runs the tests under Mono and Xvfb.
# make run: builds them, then starts CREFL2.exe in the working folder run/.
# make install-stepper (as root): puts the stepper stand-in where Mono looks for the Windows path.
STUBS := $(CURDIR)/stubs/bin
STEPPER := /Program Files/QUAVOZA/ER10XStepper
export LD_LIBRARY_PATH := $(STUBS):$(LD_LIBRARY_PATH)
export PATH := $(STUBS):$(PATH)

build:
	$(MAKE) -C stubs
	dotnet build CREFL2.slnx

test: build
	xvfb-run -a dotnet test CREFL2.slnx --no-build --blame-hang --blame-hang-timeout 5m

run: build
	mkdir -p run
	cd run && if [ -n "$$DISPLAY" ]; then mono ../CREFL2/bin/Debug/net48/CREFL2.exe; \
	else xvfb-run -a mono ../CREFL2/bin/Debug/net48/CREFL2.exe; fi

install-stepper:
	$(MAKE) -C stubs bin/StepperSigpro.exe
	mkdir -p "$(STEPPER)"
	cp stubs/bin/StepperSigpro.exe "$(STEPPER)/StepperSigpro.exe"

.PHONY: build test run install-stepper

# make        builds the program, the stand-ins and the tests into bin/
# make test   builds them and runs the tests (under Xvfb)
# make run    builds them and starts the resolver stand-in and the program
BIN = bin
NATIVE = $(patsubst stubs/native/%.c,$(BIN)/lib%.so,$(wildcard stubs/native/*.c))
XUNIT = $(or $(NUGET_PACKAGES),$(HOME)/.nuget/packages)/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
PORT = 8765

all: $(NATIVE)
	dotnet build src/LorsaNo.csproj -nologo -v q
	dotnet build stubs/Resolver/Resolver.csproj -nologo -v q
	dotnet build tests/LorsaNo.Tests.csproj -nologo -v q

$(BIN)/lib%.so: stubs/native/%.c
	mkdir -p $(BIN)
	gcc -shared -fPIC -O2 -Wall -o $@ $<

test: all
	xvfb-run -a mono $(XUNIT) $(BIN)/tests/LorsaNo.Tests.dll -parallel none -noshadow -xml $(BIN)/tests/results.xml; \
	status=$$?; \
	grep -o '<assembly [^>]*>' $(BIN)/tests/results.xml | \
	  sed 's/.* passed="\([0-9]*\)" failed="\([0-9]*\)" skipped="\([0-9]*\)".*/tests: \1 passed, \2 failed, \3 skipped/'; \
	exit $$status

run: all
	mono $(BIN)/resolver/Resolver.exe stubs/Resolver/registry.txt $(PORT) & \
	resolver=$$!; mono $(BIN)/LorsaNo.exe; kill $$resolver

clean:
	rm -rf $(BIN) src/obj stubs/*/obj tests/obj

.PHONY: all test run clean

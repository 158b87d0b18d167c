// Clicks through the generator page in headless Chromium as a user does and prints what it showed, as JSON.
const puppeteer = require('puppeteer-core');
(async () => {
  const browser = await puppeteer.launch({ executablePath: '/usr/bin/chromium', headless: 'new', args: ['--no-sandbox',
    '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
  const page = await browser.newPage(), seen = {};
  const nav = fn => Promise.all([page.waitForNavigation(), fn()]);
  const click = text => nav(() => page.evaluate(t => [...document.querySelectorAll('a,input[type=button],input[type=submit],button')]
    .find(e => (e.value || e.textContent).trim() == t).click(), text));
  const idOf = label => page.evaluate(l => [...document.querySelectorAll('label')].find(x => x.textContent.startsWith(l + ' ')).htmlFor, label);
  const type = async (label, value, navigates) => {
    await page.click('[id="' + await idOf(label) + '"]', { clickCount: 3 });
    await page.keyboard.type(value);
    await (navigates ? nav(() => page.keyboard.press('Tab')) : page.keyboard.press('Tab'));
  };
  const info = () => page.$eval('#infoWin', e => e.style.display == 'none' ? '' : e.innerText);
  await page.goto(process.argv[2]);
  seen.titleId = await idOf('Tytuł projektu');
  await click('Sprawdź');
  seen.errors = await info();
  seen.focus = await page.evaluate(() => document.activeElement.id);
  await click('Beneficjent');
  await page.click('[id="' + await idOf('Projekt realizowany w partnerstwie') + '"]');
  await click('Zapisz XML');
  seen.question = await page.$('#PanelPartnerzyBrakDanych') != null;
  await nav(() => page.click('#btnPartnerzyRezygnuj'));
  await type('Nazwa beneficjenta', 'Fundacja');
  await type('NIP', '526-025-09-95');
  await click('Strona tytułowa');
  await type('Tytuł projektu', 'Szkolenia');
  await click('Informacje o projekcie');
  await type('Data rozpoczęcia', '01.03.2021', true);
  await type('Data zakończenia', '30.06.2023', true);
  await click('Harmonogram realizacji projektu');
  await (await page.$$('input.Okres'))[4].click();
  await click('Sprawdź');
  seen.clean = await info();
  await click('Harmonogram realizacji projektu');
  seen.ticked = await page.$$eval('input.Okres', b => b.filter(x => x.checked).length);
  console.log(JSON.stringify(seen));
  await browser.close();
})();
